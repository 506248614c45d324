/*
 * Shows a dialog listing cameras as radio buttons, one per CameraInfo, and can pre-check the one
 * whose Moniker matches a given value. Pressing OK stores the checked camera's Moniker and closes
 * the form. If no button is checked, it shows a message from the string table and beeps instead.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion Using directives

namespace CameraMouse.UserInterface
{
    /// <summary>
    /// This is a class to select cameras.
    /// </summary>
    public class CameraSelector : Form
    {
        /// <summary>
        /// Lets ShowMessage call itself again on the thread that owns the form.
        /// </summary>
        private delegate void ShowMessageCallback<T>(T param);


        /// <summary>
        /// Plays a tone whose frequency is in hertz and duration in milliseconds.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool Beep(int freq, int duration);

        /// <summary>
        /// Stays null when the parameterless constructor is used, and then no buttons are created.
        /// </summary>
        private System.Collections.Generic.List<global::A.CameraEnumerator.CameraInfo> _cameras;

        /// <summary>
        /// Container of selected camera.
        /// </summary>
        private string _selectedCamera = "";
        private IContainer components;

        private TextBox messageTextBox;

        private Panel cameraPanel;

        private Button okButton;

        public CameraSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the cameras with none checked; an empty list leaves the panel blank.
        /// </summary>
        public CameraSelector(List<global::A.CameraEnumerator.CameraInfo> cameras)
        {
            InitializeComponent();

            _cameras = cameras;
            if (_cameras.Count > 0)
                LoadCameras(null);
        }

        /// <summary>
        /// currentCamera is compared with each camera's Moniker to pre-check its button. If nothing
        /// matches, no button starts checked.
        /// </summary>
        public CameraSelector(List<global::A.CameraEnumerator.CameraInfo> cameras,
                                string currentCamera)
        {
            InitializeComponent();

            _cameras = cameras;
            if (_cameras.Count > 0)
                LoadCameras(currentCamera);
        }


        /// <summary>
        /// Empty until OK is pressed with a camera checked; closing the form any other way keeps it
        /// empty.
        /// </summary>
        public string SelectedCamera
        {
            get
            {
                return _selectedCamera;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            if (this.CheckSelectedCamera())
                Close();
            else
            {
                messageTextBox.Text = global::A.StringTable.Get(9873);

                // play error sound
                Beep(1900, 200);
                // The two 200 ms tones play one after the other, high then low.
                Beep(1600, 200);
            }
        }

        /// <summary>
        /// Show a message for the user.
        /// </summary>
        /// <param name="msg">The message to show.</param>
        private void ShowMessage(string msg)
        {
            // Invoke runs the call on the UI thread and waits for it; the return keeps the text
            // from also being set from the calling thread.
            if (InvokeRequired)
            {
                ShowMessageCallback<string> callback = ShowMessage;
                Invoke(callback, msg);
                return;
            }

            messageTextBox.Text = msg;
        }

        /// <summary>
        /// List the given cameras and check the current one.
        /// </summary>
        private void LoadCameras(string currentCamera)
        {
            RadioButton selected = null;

            for (int i = 0; i < _cameras.Count; i++)
            {
                RadioButton button = new RadioButton();
                // Names over 40 characters are cut to their first 40 for display, but the Tag
                // keeps the full CameraInfo, so the selection is unaffected.
                if (_cameras[i].Name.Length > 40)
                {
                    button.Text = _cameras[i].Name.Substring(0, 40);

                    button.Tag = _cameras[i];
                }
                else
                {
                    button.Text = _cameras[i].Name;
                    button.Tag = _cameras[i];
                }
                // Buttons stack 20 pixels apart starting at y = 20, so the fifth sits at y = 100,
                // and the panel scrolls once they pass its 140-pixel height.
                button.Location = new Point(10, (i+1)*20);
                button.Size = new Size(240, 20);

                cameraPanel.Controls.Add(button);
                // If several cameras share the same Moniker, the last of them is the one checked.
                if (currentCamera != null && _cameras[i].Moniker == currentCamera)
                {
                    selected = button;
                }
            }

            if (selected != null)
                selected.Checked = true;
        }

        /// <summary>
        /// Store the checked camera.
        /// </summary>
        /// <returns>Whether a camera is checked.</returns>
        private bool CheckSelectedCamera()
        {
            try
            {
                // Radio buttons in one panel uncheck each other, so normally at most one is
                // checked and the first found wins. Any exception, such as a control that is not a
                // RadioButton, shows a message and falls through to false.
                foreach (RadioButton button in cameraPanel.Controls)
                {
                    if (button.Checked == false)
                        continue;

                    global::A.CameraEnumerator.CameraInfo camera = (global::A.CameraEnumerator.CameraInfo)button.Tag;
                    // Stores the Moniker, not the shown text, as the selection.
                    _selectedCamera = camera.Moniker;
                    return true;
                }
            }
            catch
            {
                ShowMessage(global::A.StringTable.Get(9958));
            }

            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the message box, the scrolling camera panel and the OK button, wires OK to
        /// OnOkClick, and takes the texts and font name from the string table.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CameraSelector));
            messageTextBox = new TextBox();
            cameraPanel = new Panel();
            okButton = new Button();
            this.SuspendLayout();
            messageTextBox.Font = new Font(global::A.StringTable.Get(21), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            messageTextBox.Location = new Point(10, 183);
            messageTextBox.Multiline = true;
            messageTextBox.Name = global::A.StringTable.Get(10031);
            messageTextBox.ReadOnly = true;
            messageTextBox.Size = new Size(272, 52);
            messageTextBox.TabIndex = 6;
            messageTextBox.Text = global::A.StringTable.Get(10048);
            messageTextBox.TextAlign = HorizontalAlignment.Center;
            cameraPanel.AutoScroll = true;
            cameraPanel.Location = new Point(10, 30);
            cameraPanel.Name = global::A.StringTable.Get(10125);
            cameraPanel.Size = new Size(271, 140);
            cameraPanel.TabIndex = 5;
            okButton.Location = new Point(113, 250);
            okButton.Name = global::A.StringTable.Get(10156);
            okButton.Size = new Size(64, 32);
            okButton.TabIndex = 4;
            okButton.Text = global::A.StringTable.Get(9038);
            okButton.Click += OnOkClick;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(292, 313);
            this.Controls.Add(messageTextBox);
            this.Controls.Add(cameraPanel);
            this.Controls.Add(okButton);
            Icon = (Icon)resources.GetObject(global::A.StringTable.Get(473));
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = global::A.StringTable.Get(10169);
            this.Text = global::A.StringTable.Get(10198);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

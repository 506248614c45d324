/*
 * Lists the camera's available configurations and preselects the current one. Picking a different
 * configuration stores it in the main form's current configuration and raises SourceChanged with
 * that configuration's moniker.
 */
using System;
using System.Windows.Forms;
using CameraMouse;

using CameraMouse.Settings;
using CameraMouse.UserInterface;

namespace CameraMouse.UserInterface
{
    public partial class CamCfgDescriptionsFrm : Form
    {
        private MainForm mFrm;

        public CamCfgDescriptionsFrm(MainForm mf)
        {
            this.InitializeComponent();

            mFrm = mf;
            string[] avCfgs = mFrm.Camera.AvailableConfigurations;

            foreach (string cfg in avCfgs)
            {
                ListViewItem it = new ListViewItem(cfg);
                // The selection is set before the handler is attached, so preselecting the current
                // configuration raises no SourceChanged.
                if (cfg == mFrm.Camera.CurrentConfiguration())
                    it.Selected = true;

                lstVwAvailableCfgs.Items.Add(it);
            }

            lstVwAvailableCfgs.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lstVwAvailableCfgs_ItemSelectionChanged);
        }

        public event MainForm.SourceChangedHandler SourceChanged;

        private void lstVwAvailableCfgs_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                // Reselecting the configuration already in use is ignored, so listeners are
                // notified only on a real change.
                if (e.Item.Text != mFrm.Camera.CurrentConfiguration())
                {
                    string configuration = e.Item.Text;
                    mFrm.CurrentConfig.CameraSettings = configuration;
                    // The settings are updated before the event fires, so listeners read the new
                    // configuration through the moniker.
                    SourceChanged(this, new MainForm.SourceChangedEvent(mFrm.CurrentConfig.Moniker));
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Closing only dismisses the list, because any selection has already been applied.
            this.Close();
        }
    }
}

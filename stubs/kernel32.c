/* Stand-in for the three kernel32.dll calls the program makes, for Mono on Linux.
   src/App.config maps kernel32.dll to this library (libkernel32.so). */
#include <dlfcn.h>
#include <string.h>
#include <unistd.h>

/* No speaker here: waits the tone's duration, as the real call does. */
int Beep(unsigned int freq, unsigned int duration)
{
    (void) freq;
    usleep(duration * 1000);
    return 1;
}

void *LoadLibrary(const char *name)
{
    return dlopen(name, RTLD_NOW);
}

void RtlMoveMemory(void *destination, const void *source, size_t length)
{
    memmove(destination, source, length);
}

/* Stand-in for the user32.dll window calls of class_Standard_Win32API: ShowWindow,
   SetForegroundWindow, IsIconic, keybd_event. No Windows desktop exists here: each handle keeps
   the last show command it was given and the answers follow from it; a zero handle fails. */
#include <stdint.h>

static struct { void *h; int cmd; } w[64];

static int *state(void *h)
{
    unsigned i = ((uintptr_t)h >> 2) % 64;
    if (w[i].h != h) { w[i].h = h; w[i].cmd = 1; }   /* an unknown window counts as shown normally */
    return &w[i].cmd;
}

/* Nonzero when the window was visible before. */
int ShowWindow(void *h, int cmd)
{
    int *s, was;
    if (!h) return 0;
    s = state(h);
    was = *s != 0;
    *s = cmd;
    return was;
}

int SetForegroundWindow(void *h) { return h && *state(h) != 0; }

/* SW_SHOWMINIMIZED, SW_MINIMIZE, SW_SHOWMINNOACTIVE, SW_FORCEMINIMIZE */
int IsIconic(void *h)
{
    int c = h ? *state(h) : 0;
    return c == 2 || c == 6 || c == 7 || c == 11;
}

/* Key events go to the Windows desktop, which does not exist here. */
void keybd_event(unsigned char vk, unsigned char scan, unsigned flags, uintptr_t extra)
{
    (void)vk; (void)scan; (void)flags; (void)extra;
}

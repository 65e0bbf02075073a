/* Stands in for the Windows user32.dll calls the game makes (mapped by <dllmap> in AIWar.exe.config under Mono). */
#include <stdio.h>
#include <string.h>
#include <dlfcn.h>

/* No accessibility shortcut keys to read or change here: the caller's structure stays as it is. */
int SystemParametersInfo(unsigned int action, unsigned int param, void *value, unsigned int winIni)
{
    return 1;
}

/* For a cursor file that can be read (Windows separators taken as '/'): the X server's plain pointer (XC_left_ptr of the
   cursor font), which Mono hands to the server as the window's cursor; NULL otherwise. The cursor is made on a display
   connection of its own, opened through libX11 at run time (so the build needs no X headers) and kept open, since the
   server frees a connection's cursors when it closes. */
void *LoadCursorFromFile(const char *fileName)
{
    static void *display;
    static unsigned long cursor;
    char path[4096];
    FILE *f;
    char *c;
    if (strlen(fileName) >= sizeof path)
        return NULL;
    strcpy(path, fileName);
    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    f = fopen(path, "rb");
    if (f == NULL)
        return NULL;
    fclose(f);
    if (cursor == 0)
    {
        void *x11 = dlopen("libX11.so.6", RTLD_NOW);
        void *(*openDisplay)(const char *) = x11 ? (void *(*)(const char *))dlsym(x11, "XOpenDisplay") : NULL;
        unsigned long (*createFontCursor)(void *, unsigned int) = x11 ? (unsigned long (*)(void *, unsigned int))dlsym(x11, "XCreateFontCursor") : NULL;
        int (*sync)(void *, int) = x11 ? (int (*)(void *, int))dlsym(x11, "XSync") : NULL;
        if (openDisplay == NULL || createFontCursor == NULL || sync == NULL || (display = openDisplay(NULL)) == NULL)
            return NULL;
        cursor = createFontCursor(display, 68); /* XC_left_ptr */
        sync(display, 0); /* made before the game's own connection names it */
    }
    return (void *)cursor;
}

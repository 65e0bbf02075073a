/* Stands in for the Windows user32.dll calls the game makes (mapped by <dllmap> in AIWar.exe.config under Mono). */
#include <stdio.h>
#include <string.h>

/* No accessibility shortcut keys to read or change here: the caller's structure stays as it is. */
int SystemParametersInfo(unsigned int action, unsigned int param, void *value, unsigned int winIni)
{
    return 1;
}

/* A handle for a cursor file that can be read (Windows separators taken as '/'), NULL otherwise. Mono hands the handle
   to the X server, which keeps its own pointer for a cursor it does not know. */
void *LoadCursorFromFile(const char *fileName)
{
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
    return (void *)1;
}

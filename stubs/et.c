/* Stand-in for the native ET tracking library and its camera, which can't be had here.
   It serves only the three calls that Ftir makes. The default camera is always attached and
   serves one surface at a time; a path opens when a file can be read there. */
#include <stdio.h>
#include <stdlib.h>

typedef struct ETSurface
{
    FILE *file;
} ETSurface;

static ETSurface *camera_holder;

ETSurface *etCreate(void)
{
    return calloc(1, sizeof(ETSurface));
}

int etSourceVideoOpen(ETSurface *source, const char *path)
{
    if (path == NULL)
    {
        if (camera_holder != NULL && camera_holder != source)
        {
            return -1;
        }
        camera_holder = source;
        return 0;
    }
    source->file = fopen(path, "rb");
    return source->file != NULL ? 0 : -1;
}

void etDelete(ETSurface *source)
{
    if (source == NULL)
    {
        return;
    }
    if (camera_holder == source)
    {
        camera_holder = NULL;
    }
    if (source->file != NULL)
    {
        fclose(source->file);
    }
    free(source);
}

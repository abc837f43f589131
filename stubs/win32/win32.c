/*
 * Stand-in for Windows' shell32.dll ExtractIconEx and user32.dll DestroyIcon, built as both
 * libshell32.so and libuser32.so so that Mono finds each name beside ComLibraryForShell.dll.
 * Under Mono an icon handle is a libgdiplus image: for a file that exists this hands back a
 * blank 32x32 icon.
 */
#include <stdint.h>
#include <unistd.h>

typedef struct
{
    uint32_t GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
extern int GdipCreateHICONFromBitmap(void *bitmap, void **hicon);
extern int GdipDisposeImage(void *image);

static void *blankIcon(void)
{
    static uintptr_t token;
    GdiplusStartupInput input = {1, NULL, 0, 0};
    void *bitmap = NULL, *icon = NULL;
    if (!token)
        GdiplusStartup(&token, &input, NULL);
    GdipCreateBitmapFromScan0(32, 32, 0, 0x26200A /* 32bppARGB */, NULL, &bitmap);
    GdipCreateHICONFromBitmap(bitmap, &icon);
    GdipDisposeImage(bitmap);
    return icon;
}

/* Returns the number of icons handed back in each array that is given: 1, or 0 when the file
   does not exist. */
unsigned int ExtractIconEx(const char *szFileName, int nIconIndex, void **phiconLarge, void **phiconSmall,
                           unsigned int nIcons)
{
    if (access(szFileName, F_OK) != 0 || nIconIndex != 0 || nIcons == 0)
        return 0;
    if (phiconLarge)
        phiconLarge[0] = blankIcon();
    if (phiconSmall)
        phiconSmall[0] = blankIcon();
    return 1;
}

int DestroyIcon(void *hIcon)
{
    return GdipDisposeImage(hIcon) == 0;
}

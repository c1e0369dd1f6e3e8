/*
 * Stand-in for Windows' ExtractIconEx (Shell32) and DestroyIcon (user32), which don't exist under
 * Mono: the wizard's library maps both to this library in Sage.Windows.Forms.CRE.dll.config.
 * Under Mono an icon handle is a libgdiplus image, which Icon.FromHandle takes.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void GpImage;
typedef struct {
	uint32_t GdiplusVersion;
	void *DebugEventCallback;
	int SuppressBackgroundThread;
	int SuppressExternalCodecs;
} GdiplusStartupInput;
#define GDIPLUS_NOT_INITIALIZED 18

extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipLoadImageFromFile(const uint16_t *filename, GpImage **image);
extern int GdipDisposeImage(GpImage *image);

/* The file name as the UTF-16 string that libgdiplus takes; the caller frees it. */
static uint16_t *to_utf16(const char *text)
{
	size_t length = strlen(text);
	uint16_t *wide = malloc((length + 1) * 2 * sizeof(uint16_t));
	size_t out = 0;
	const unsigned char *in = (const unsigned char *)text;
	while (*in) {
		uint32_t c = *in++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
		while (more-- > 0 && (*in & 0xC0) == 0x80)
			c = (c << 6) | (*in++ & 0x3F);
		if (c >= 0x10000) {
			c -= 0x10000;
			wide[out++] = (uint16_t)(0xD800 | (c >> 10));
			wide[out++] = (uint16_t)(0xDC00 | (c & 0x3FF));
		} else {
			wide[out++] = (uint16_t)c;
		}
	}
	wide[out] = 0;
	return wide;
}

/* True when the file starts as an icon file does: reserved 0, type 1. */
static int is_icon_file(const char *path)
{
	unsigned char header[4];
	FILE *file = fopen(path, "rb");
	int icon = 0;
	if (file) {
		icon = fread(header, 1, 4, file) == 4 && header[0] == 0 && header[1] == 0 && header[2] == 1 && header[3] == 0;
		fclose(file);
	}
	return icon;
}

/*
 * Loads the icon file that lpszFile names as the small icon; the index is not used, the file being
 * the icon itself. Gives the number of icons extracted: 1, or 0 when the file is no icon.
 */
int ExtractIconEx(const char *lpszFile, int nIconIndex, void **phiconLarge, void **phiconSmall, int nIcons)
{
	GpImage *image = NULL;
	uint16_t *wide;
	int status;
	if (lpszFile == NULL || phiconSmall == NULL || nIcons < 1 || !is_icon_file(lpszFile))
		return 0;
	wide = to_utf16(lpszFile);
	status = GdipLoadImageFromFile(wide, &image);
	if (status == GDIPLUS_NOT_INITIALIZED) {
		/* Nothing in the process has used System.Drawing yet. */
		uintptr_t token;
		GdiplusStartupInput input = { 1, NULL, 0, 0 };
		if (GdiplusStartup(&token, &input, NULL) == 0)
			status = GdipLoadImageFromFile(wide, &image);
	}
	free(wide);
	if (status != 0 || image == NULL)
		return 0;
	phiconSmall[0] = image;
	return 1;
}

int DestroyIcon(void *hIcon)
{
	return hIcon != NULL && GdipDisposeImage(hIcon) == 0;
}

/*
 * Stand-in for the five Windows GDI calls that TrueType.Font(System.Drawing.Font) makes:
 * GetDC and ReleaseDC (user32.dll), SelectObject, DeleteObject and GetFontData (gdi32.dll).
 * This is not GDI. Under Mono, System.Drawing.Font.ToHfont() returns libgdiplus's own font
 * handle; GetFontData reads that font's family name and style through libgdiplus, finds its
 * file with fontconfig and serves the file's bytes, as GDI does for table 0 (the whole file).
 * Obmevel.Utils.dll.config beside it maps user32.dll and gdi32.dll to this library.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fontconfig/fontconfig.h>

/* libgdiplus: status 0 is Ok; style bits 1 bold, 2 italic; names are UTF-16, 32 units at most */
extern int GdipGetFamily(void *font, void **family);
extern int GdipGetFamilyName(void *family, uint16_t *name, uint16_t language);
extern int GdipGetFontStyle(void *font, int *style);
extern int GdipDeleteFontFamily(void *family);

/* A device context remembers the object selected into it */
struct dc {
	void *selected;
};

void *GetDC(void *window)
{
	(void) window;
	return calloc(1, sizeof(struct dc));
}

void *ReleaseDC(void *window, void *dc)
{
	(void) window;
	free(dc);
	return (void *) 1;
}

void *SelectObject(void *dc, void *object)
{
	struct dc *context = dc;
	void *previous = context->selected;
	context->selected = object;
	return previous;
}

/* Font handles belong to libgdiplus and the caller's System.Drawing.Font: nothing to free here */
void *DeleteObject(void *object)
{
	(void) object;
	return (void *) 1;
}

/* Path of the font file that fontconfig matches to a family name (UTF-16) and style, or NULL */
static char *FindFile(const uint16_t *name, int style)
{
	char family[128];
	size_t n = 0;
	FcChar8 *file = NULL;
	FcResult result;
	FcPattern *pattern, *match;
	char *path = NULL;

	for (; *name && n + 4 < sizeof(family); name++) {
		uint16_t c = *name;
		if (c < 0x80)
			family[n++] = (char) c;
		else if (c < 0x800) {
			family[n++] = (char) (0xC0 | c >> 6);
			family[n++] = (char) (0x80 | (c & 0x3F));
		}
		else {
			family[n++] = (char) (0xE0 | c >> 12);
			family[n++] = (char) (0x80 | (c >> 6 & 0x3F));
			family[n++] = (char) (0x80 | (c & 0x3F));
		}
	}
	family[n] = 0;

	pattern = FcPatternCreate();
	FcPatternAddString(pattern, FC_FAMILY, (const FcChar8 *) family);
	FcPatternAddInteger(pattern, FC_WEIGHT, style & 1 ? FC_WEIGHT_BOLD : FC_WEIGHT_REGULAR);
	FcPatternAddInteger(pattern, FC_SLANT, style & 2 ? FC_SLANT_ITALIC : FC_SLANT_ROMAN);
	FcConfigSubstitute(NULL, pattern, FcMatchPattern);
	FcDefaultSubstitute(pattern);
	match = FcFontMatch(NULL, pattern, &result);
	if (match && FcPatternGetString(match, FC_FILE, 0, &file) == FcResultMatch)
		path = strdup((const char *) file);
	if (match)
		FcPatternDestroy(match);
	FcPatternDestroy(pattern);
	return path;
}

/*
 * Table 0 is the whole font file: with no buffer its size, else the bytes from offset, at most
 * length of them, and their count. -1 where there is no font or no file.
 */
intptr_t GetFontData(void *dc, int table, int offset, unsigned char *buffer, int length)
{
	struct dc *context = dc;
	void *family = NULL;
	uint16_t name[32];
	int style = 0;
	char *path;
	FILE *file;
	long size;
	intptr_t count = -1;

	if (!context || !context->selected || table != 0)
		return -1;
	if (GdipGetFamily(context->selected, &family) != 0 || GdipGetFamilyName(family, name, 0) != 0 ||
	    GdipGetFontStyle(context->selected, &style) != 0) {
		if (family)
			GdipDeleteFontFamily(family);
		return -1;
	}
	GdipDeleteFontFamily(family);

	path = FindFile(name, style);
	file = path ? fopen(path, "rb") : NULL;
	free(path);
	if (!file)
		return -1;
	fseek(file, 0, SEEK_END);
	size = ftell(file);
	if (!buffer)
		count = size;
	else if (offset >= 0 && offset <= size && length >= 0) {
		fseek(file, offset, SEEK_SET);
		count = (intptr_t) fread(buffer, 1, (size_t) (length < size - offset ? length : size - offset), file);
	}
	fclose(file);
	return count;
}

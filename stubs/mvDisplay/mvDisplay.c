/* Stand-in for the native image display: keeps each display's state (window, image size and format) and draws nothing.
 *
 * It exports the functions the welbeRo.Acquire.mvDisplay module mvDisplay.cs declares. A display is a slot in a table;
 * its handle is the slot number + 1 (so it also fits the int that mvInitDisplayWindow and
 * mvGetDisplayStructure return). Functions returning int answer 0 on success and -1 for an
 * unknown handle or a missing image; image data is not kept beyond the call. */
#include <stdint.h>
#include <string.h>

#define MAX_DISPLAYS 64

typedef struct {
	int used;
	void *hwnd;            /* window given to mvDispInit; NULL for an own window */
	char title[128];       /* own window (mvInitDisplayWindow) */
	int visible;
	int width, height, bpp, pitch, format, planes; /* last image; format -1 = set by mvDispSetImage */
	int interpolation, displayMode;
	int dispRect[4], bmpRect[4];
	unsigned updates;
} Display;

static Display displays[MAX_DISPLAYS];

static Display *get(intptr_t h)
{
	return (h >= 1 && h <= MAX_DISPLAYS && displays[h - 1].used) ? &displays[h - 1] : NULL;
}

static intptr_t create(void *hwnd, const char *title)
{
	for (int i = 0; i < MAX_DISPLAYS; i++)
		if (!displays[i].used) {
			memset(&displays[i], 0, sizeof(Display));
			displays[i].used = 1;
			displays[i].hwnd = hwnd;
			displays[i].format = -1;
			if (title)
				strncpy(displays[i].title, title, sizeof(displays[i].title) - 1);
			return i + 1;
		}
	return 0;
}

static void destroy(intptr_t h)
{
	Display *d = get(h);
	if (d)
		d->used = 0;
}

int mvInitDisplayWindow(char *title) { return (int)create(NULL, title); }
void mvShowDisplayWindow(void *hDisp) { Display *d = get((intptr_t)hDisp); if (d) d->visible = 1; }
void mvDestroyImageWindow(void *hDisp) { destroy((intptr_t)hDisp); }
/* A window and its display share the slot. */
int mvGetDisplayStructure(void *hDisp) { return get((intptr_t)hDisp) ? (int)(intptr_t)hDisp : 0; }

void *mvDispInit(void *hwnd) { return (void *)create(hwnd, NULL); }
void mvDispDeinit(void *pDisp) { destroy((intptr_t)pDisp); }

static int setImage(void *pDisp, int planes, int format, int width, int height, int bpp, int pitch)
{
	Display *d = get((intptr_t)pDisp);
	if (!d || planes <= 0 || width <= 0 || height <= 0)
		return -1;
	d->planes = planes;
	d->format = format;
	d->width = width;
	d->height = height;
	d->bpp = bpp;
	d->pitch = pitch;
	return 0;
}

int mvDispSetImage(void *pDisp, void *pData, int width, int height, int bpp, int pitch)
{
	return setImage(pDisp, pData ? 1 : 0, -1, width, height, bpp, pitch);
}

int mvDispSetImageEx(void *pDisp, void **pDataArray, int sizeDataArray, int format, int width, int height, int bpp, int pitch)
{
	for (int i = 0; i < sizeDataArray; i++)
		if (!pDataArray || !pDataArray[i])
			return -1;
	return setImage(pDisp, sizeDataArray, format, width, height, bpp, pitch);
}

void mvDispUpdate(void *pDisp) { Display *d = get((intptr_t)pDisp); if (d) d->updates++; }

int mvSetInterpolationMode(void *pDisp, int mode)
{
	Display *d = get((intptr_t)pDisp);
	if (!d)
		return -1;
	d->interpolation = mode;
	return 0;
}

static void setRect(int *r, int left, int top, int width, int height)
{
	r[0] = left; r[1] = top; r[2] = width; r[3] = height;
}

void mvDispSetDisplayRectangle(void *pDisp, int left, int top, int width, int height)
{
	Display *d = get((intptr_t)pDisp);
	if (d)
		setRect(d->dispRect, left, top, width, height);
}

void mvDispSetBitmapRectangle(void *pDisp, int left, int top, int width, int height)
{
	Display *d = get((intptr_t)pDisp);
	if (d)
		setRect(d->bmpRect, left, top, width, height);
}

void mvDispSetDisplayMode(void *pDisp, int mode) { Display *d = get((intptr_t)pDisp); if (d) d->displayMode = mode; }

/*
 * Stand-in for Windows' gdi32.dll and user32.dll, for CeScannerAPI under Mono on Linux.
 * It holds only the eight functions GdiBitmapOps.ConvertToIndexed calls. Under Mono an
 * HBITMAP is a libgdiplus bitmap (Bitmap.GetHbitmap gives one, Image.FromHbitmap reads one):
 * CreateDIBSection makes a 1 or 8 bit indexed libgdiplus bitmap with the palette it is given,
 * BitBlt writes into it the nearest palette entry of each source pixel, DeleteObject disposes.
 * A device context only remembers the bitmap selected into it.
 */
#include <stdint.h>
#include <stdlib.h>

/* the few libgdiplus functions used (Debian ships no header for them) */
typedef void GpBitmap;
typedef struct { uint32_t flags, count, entries[256]; } ColorPalette;
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, uint8_t *scan0, GpBitmap **bitmap);
extern int GdipSetImagePalette(GpBitmap *image, const ColorPalette *palette);
extern int GdipGetImageWidth(GpBitmap *image, uint32_t *width);
extern int GdipGetImageHeight(GpBitmap *image, uint32_t *height);
extern int GdipBitmapGetPixel(GpBitmap *bitmap, int x, int y, uint32_t *argb);
extern int GdipDisposeImage(GpBitmap *image);

#define PIXEL_FORMAT_1BPP_INDEXED 0x00030101
#define PIXEL_FORMAT_8BPP_INDEXED 0x00030803

/* BITMAPINFOHEADER followed by its colour table, as GdiBitmapOps.BitmapInfoHeader lays it out */
typedef struct {
    uint32_t size;
    int32_t width, height;
    int16_t planes, bit_count;
    uint32_t compression, image_size;
    int32_t x_pels_per_meter, y_pels_per_meter;
    uint32_t clr_used, clr_important;
    uint32_t palette[256];
} BitmapInfo;

/* a DIB section: the libgdiplus bitmap over our own pixel buffer */
typedef struct Dib {
    GpBitmap *bitmap;
    uint8_t *bits;
    int stride, bit_count, colors;
    uint32_t palette[256];
    struct Dib *next;
} Dib;

typedef struct { GpBitmap *selected; } Dc;

static Dib *dibs;
static int screen_dc;

static Dib *find_dib(GpBitmap *bitmap)
{
    Dib *dib = dibs;
    while (dib && dib->bitmap != bitmap)
        dib = dib->next;
    return dib;
}

void *GetDC(void *window)
{
    return &screen_dc;
}

int ReleaseDC(void *window, void *dc)
{
    return 1;
}

void *CreateCompatibleDC(void *dc)
{
    return calloc(1, sizeof(Dc));
}

int DeleteDC(void *dc)
{
    free(dc);
    return 1;
}

void *SelectObject(void *dc, void *object)
{
    void *old = ((Dc *)dc)->selected;
    ((Dc *)dc)->selected = object;
    return old;
}

void *CreateDIBSection(void *dc, const BitmapInfo *info, uint32_t usage, void **bits, void *section, uint32_t offset)
{
    int height = abs(info->height);
    ColorPalette palette;
    Dib *dib;

    if (info->bit_count != 1 && info->bit_count != 8)
        return NULL;
    dib = calloc(1, sizeof(Dib));
    dib->bit_count = info->bit_count;
    dib->stride = (info->width * info->bit_count + 31) / 32 * 4;
    dib->bits = calloc(dib->stride, height);
    dib->colors = (info->clr_used > 0 && info->clr_used <= 256u) ? (int)info->clr_used : 1 << info->bit_count;
    palette.flags = 0;
    palette.count = dib->colors;
    for (int i = 0; i < dib->colors; i++)
        dib->palette[i] = palette.entries[i] = 0xFF000000u | info->palette[i];
    if (GdipCreateBitmapFromScan0(info->width, height, dib->stride,
            info->bit_count == 1 ? PIXEL_FORMAT_1BPP_INDEXED : PIXEL_FORMAT_8BPP_INDEXED,
            dib->bits, &dib->bitmap) != 0) {
        free(dib->bits);
        free(dib);
        return NULL;
    }
    GdipSetImagePalette(dib->bitmap, &palette);
    dib->next = dibs;
    dibs = dib;
    if (bits)
        *bits = dib->bits;
    return dib->bitmap;
}

static int nearest_entry(const Dib *dib, uint32_t argb)
{
    int best = 0;
    long best_distance = -1;
    for (int i = 0; i < dib->colors; i++) {
        long distance = 0;
        for (int shift = 0; shift <= 16; shift += 8) {
            long d = (long)((argb >> shift) & 0xFF) - (long)((dib->palette[i] >> shift) & 0xFF);
            distance += d * d;
        }
        if (best_distance < 0 || distance < best_distance) {
            best = i;
            best_distance = distance;
        }
    }
    return best;
}

int BitBlt(void *target_dc, int x, int y, int width, int height, void *source_dc, int source_x, int source_y, int rop)
{
    Dib *dib = find_dib(((Dc *)target_dc)->selected);
    GpBitmap *source = ((Dc *)source_dc)->selected;
    uint32_t target_width, target_height, argb;

    if (!dib || !source)
        return 0;
    GdipGetImageWidth(dib->bitmap, &target_width);
    GdipGetImageHeight(dib->bitmap, &target_height);
    for (int row = 0; row < height && y + row < (int)target_height; row++) {
        uint8_t *line = dib->bits + (size_t)(y + row) * dib->stride;
        for (int column = 0; column < width && x + column < (int)target_width; column++) {
            int tx = x + column, index;
            if (GdipBitmapGetPixel(source, source_x + column, source_y + row, &argb) != 0)
                continue;
            index = nearest_entry(dib, argb);
            if (dib->bit_count == 8)
                line[tx] = (uint8_t)index;
            else if (index)
                line[tx / 8] |= (uint8_t)(0x80 >> (tx % 8));
            else
                line[tx / 8] &= (uint8_t)~(0x80 >> (tx % 8));
        }
    }
    return 1;
}

int DeleteObject(void *object)
{
    Dib **link = &dibs;
    while (*link && (*link)->bitmap != object)
        link = &(*link)->next;
    GdipDisposeImage(object);
    if (*link) {
        Dib *dib = *link;
        *link = dib->next;
        free(dib->bits);
        free(dib);
    }
    return 1;
}

/*
 * Stand-in for Windows Installer's msi.dll, built as libmsi.so beside SSAssistant.exe:
 * MsiEnumProducts and MsiGetProductInfoW over a plain list of installed products.
 * The file that the environment variable MSI_STUB_PRODUCTS names holds one product a line,
 *   {product code}|product name|version
 * (blank lines and lines starting with # are skipped). Without the variable, or without the
 * file, no product is installed.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608

typedef struct
{
    char code[64];
    char name[512];
    char version[64];
} product;

/* Reads the index-th product of the list into p; returns 0 when there is none. */
static int read_product(int index, product *p)
{
    const char *path = getenv("MSI_STUB_PRODUCTS");
    char line[1024];
    FILE *file;
    int found = 0;

    if (path == NULL || (file = fopen(path, "r")) == NULL)
        return 0;
    while (!found && fgets(line, sizeof line, file) != NULL)
    {
        char *code = strtok(line, "|\r\n"), *name = strtok(NULL, "|\r\n"), *version = strtok(NULL, "|\r\n");
        if (code == NULL || code[0] == '#' || name == NULL || version == NULL || index-- > 0)
            continue;
        snprintf(p->code, sizeof p->code, "%s", code);
        snprintf(p->name, sizeof p->name, "%s", name);
        snprintf(p->version, sizeof p->version, "%s", version);
        found = 1;
    }
    fclose(file);
    return found;
}

/* Narrows a UTF-16 argument (product codes and property names are ASCII). */
static void narrow(const uint16_t *wide, char *out, size_t size)
{
    size_t i = 0;
    for (; wide != NULL && wide[i] != 0 && i + 1 < size; i++)
        out[i] = (char)wide[i];
    out[i] = '\0';
}

/* Decodes UTF-8 into UTF-16; writes at most size units and returns the length in units. */
static size_t widen(const char *utf8, uint16_t *out, size_t size)
{
    const unsigned char *s = (const unsigned char *)utf8;
    size_t n = 0;
    while (*s)
    {
        uint32_t c = *s++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= extra == 3 ? 0x07 : extra == 2 ? 0x0F : extra == 1 ? 0x1F : 0x7F;
        for (; extra > 0 && (*s & 0xC0) == 0x80; extra--)
            c = (c << 6) | (*s++ & 0x3F);
        if (c >= 0x10000)
        {
            if (n < size)
                out[n] = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
            n++;
            c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        if (n < size)
            out[n] = (uint16_t)c;
        n++;
    }
    return n;
}

/* The product code at iProductIndex, in ANSI, into a buffer of 39 characters. */
int MsiEnumProductsA(int iProductIndex, char *lpProductBuf)
{
    product p;
    if (iProductIndex < 0 || lpProductBuf == NULL)
        return ERROR_INVALID_PARAMETER;
    if (!read_product(iProductIndex, &p))
        return ERROR_NO_MORE_ITEMS;
    snprintf(lpProductBuf, 39, "%.38s", p.code);
    return ERROR_SUCCESS;
}

/*
 * ProductName or VersionString of an installed product. *pcchValueBuf holds the buffer's size in
 * characters and is set to the value's length without its terminator; ERROR_MORE_DATA when the
 * value and its terminator don't fit.
 */
int MsiGetProductInfoW(const uint16_t *szProduct, const uint16_t *szProperty, uint16_t *lpValueBuf, uint32_t *pcchValueBuf)
{
    char code[64], property[64];
    const char *value;
    product p;
    size_t length;
    int found = 0;

    if (szProduct == NULL || szProperty == NULL || (lpValueBuf != NULL && pcchValueBuf == NULL))
        return ERROR_INVALID_PARAMETER;
    narrow(szProduct, code, sizeof code);
    narrow(szProperty, property, sizeof property);
    for (int i = 0; !found && read_product(i, &p); i++)
        found = strcmp(p.code, code) == 0;
    if (!found)
        return ERROR_UNKNOWN_PRODUCT;
    if (strcmp(property, "ProductName") == 0)
        value = p.name;
    else if (strcmp(property, "VersionString") == 0)
        value = p.version;
    else
        return ERROR_UNKNOWN_PROPERTY;

    if (pcchValueBuf == NULL)
        return ERROR_SUCCESS;
    length = widen(value, lpValueBuf, lpValueBuf != NULL ? *pcchValueBuf : 0);
    if (lpValueBuf != NULL && length < *pcchValueBuf)
    {
        lpValueBuf[length] = 0;
        *pcchValueBuf = (uint32_t)length;
        return ERROR_SUCCESS;
    }
    *pcchValueBuf = (uint32_t)length;
    return lpValueBuf != NULL ? ERROR_MORE_DATA : ERROR_SUCCESS;
}

/*
 * STAND-IN for the Windows print spooler (winspool.drv) and the printer it drives, which this
 * machine lacks. Mono loads it as libwinspool.drv.so through LD_LIBRARY_PATH. Each raw document's
 * bytes are written to their own file, <document name>.prn, in the folder that WINSPOOL_STUB_DIR
 * names, so a run can read exactly what the printer received. A call fails (returns 0 with errno
 * set) where the file cannot be written.
 * Build: gcc -shared -fPIC -o libwinspool.drv.so winspool.c
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct { const char *pDocName; const char *pOutputFile; const char *pDataType; } DOCINFOA;
typedef struct { FILE *doc; } PRINTER;

int OpenPrinterA(const char *name, PRINTER **handle, void *defaults)
{
    if (name == NULL || handle == NULL) { errno = EINVAL; return 0; }
    *handle = calloc(1, sizeof(PRINTER));
    return *handle != NULL;
}

int StartDocPrinterA(PRINTER *printer, int level, DOCINFOA *info)
{
    const char *dir = getenv("WINSPOOL_STUB_DIR");
    char path[4096];
    if (dir == NULL || info == NULL || info->pDocName == NULL) { errno = ENOENT; return 0; }
    snprintf(path, sizeof path, "%s/%s.prn", dir, info->pDocName);
    printer->doc = fopen(path, "wb");
    return printer->doc != NULL;
}

int StartPagePrinter(PRINTER *printer) { return printer->doc != NULL; }

int WritePrinter(PRINTER *printer, const void *bytes, int count, int *written)
{
    *written = (int)fwrite(bytes, 1, (size_t)count, printer->doc);
    return *written == count;
}

int EndPagePrinter(PRINTER *printer) { return fflush(printer->doc) == 0; }

int EndDocPrinter(PRINTER *printer)
{
    int ok = printer->doc != NULL && fclose(printer->doc) == 0;
    printer->doc = NULL;
    return ok;
}

int ClosePrinter(PRINTER *printer)
{
    if (printer->doc != NULL) fclose(printer->doc);
    free(printer);
    return 1;
}

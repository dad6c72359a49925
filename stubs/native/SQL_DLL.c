/* SQL_DLL.c - stand-in for the program's native helper SQL_DLL.dll (the original is a Windows DLL).
 * CALL_SQL_DLL really calls the named function of the named library: dlopen + dlsym, then a
 * libffi call built from the definition string, with the result handed back as malloc'd text.
 * The tooltip exports (SputnikToolTip, rATStart) and ReleaseStructPTR are plain stand-ins that do
 * nothing visible. The window-state export "_winGetState@8" cannot be exported from an ELF shared
 * library (GNU ld reads the '@' as a symbol version), so it is absent; the program only looks it
 * up and never calls it, and a failed lookup just leaves its delegate null.
 * Build: gcc -shared -fPIC -O2 -o SQL_DLL.dll SQL_DLL.c -lffi -ldl
 */
#include <dlfcn.h>
#include <ffi.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* One argument or return value; every member starts at offset 0, as libffi expects. */
typedef union {
    int8_t i8; uint8_t u8; int16_t i16; uint16_t u16; int32_t i32; uint32_t u32;
    int64_t i64; uint64_t u64; float f; double d; void *p; ffi_arg ret;
} value;

static char *text(const char *s)
{
    char *r = malloc(strlen(s) + 1);
    if (r)
        strcpy(r, s);
    return r;
}

/* The C# side parses the text with Convert.ToXxx; an empty string makes every numeric parse fail,
 * which is its only error path (zero result plus FUNCTION_EXCEPTION). */
static char *fail(void) { return text(""); }

/* dlopen the name as given; a bare name (no slash) that fails is also tried as NAME.so and
 * libNAME.so, after dropping a Windows ".dll" suffix if it has one. Handles are kept open. */
static void *open_lib(const char *name)
{
    char base[512], buf[600];
    void *h = dlopen(name, RTLD_NOW);
    size_t n = strlen(name);
    if (h || strchr(name, '/') || n == 0 || n >= sizeof base)
        return h;
    strcpy(base, name);
    if (n > 4 && strcasecmp(base + n - 4, ".dll") == 0)
        base[n - 4] = '\0';
    if (strcmp(base, name) != 0 && (h = dlopen(base, RTLD_NOW)))
        return h;
    snprintf(buf, sizeof buf, "%s.so", base);
    if ((h = dlopen(buf, RTLD_NOW)))
        return h;
    snprintf(buf, sizeof buf, "lib%s.so", base);
    return dlopen(buf, RTLD_NOW);
}

/* A float or double as integer digits and a power of ten with no decimal point ("15E-1" for
 * 1.5, "1024" for 1024): the C# side parses it with the current culture, whose decimal separator
 * may be a comma, and this form reads the same in every culture. prec = significant digits. */
static char *format_real(double d, int prec)
{
    char buf[64], out[64], *e, *q;
    int exp, o = 0;
    if (isnan(d))
        return text("NaN");
    if (isinf(d))
        return text(d > 0 ? "Infinity" : "-Infinity");
    snprintf(buf, sizeof buf, "%.*e", prec - 1, d);      /* -1.4142135623730951e+00 */
    if (!(e = strchr(buf, 'e')))
        return text("");
    exp = atoi(e + 1) - (prec - 1);
    for (q = buf; q < e; q++)
        if (*q == '-' || (*q >= '0' && *q <= '9'))
            out[o++] = *q;
    while (o > 1 && out[o - 1] == '0' && out[o - 2] != '-') {   /* drop trailing zeros */
        o--;
        exp++;
    }
    if (out[o - 1] == '0')                                       /* the value is zero */
        exp = 0;
    if (exp)
        snprintf(out + o, sizeof out - o, "E%d", exp);
    else
        out[o] = '\0';
    return text(out);
}

/* Generic native call behind the script function dllfunction(dll, fname, rettype, def, ...).
 * calltype: 0 plain, 1 for the C"C= return prefix (cdecl); Linux has a single C ABI, so both
 * use FFI_DEFAULT_ABI. Parameter codes, each drawing the next value from its own array:
 *   b sbytes  B bytes  s int16s  S uint16s  i int32s  I uint32s  l int64s  L uint64s
 *   f floats  d doubles  p strings (char*)  t int64s, passed as a pointer (DLLStruct address)
 *   n no value, passed as a NULL pointer   * the previous parameter is passed by address
 * Return codes: 0 none, c char (as one character), C byte, s S i I l L (decimal),
 * f d (digits and exponent, see format_real), p char* (copied; NULL gives ""). */
void *CALL_SQL_DLL(int calltype, const char *dllname, const char *fname, char retdefinition,
                   int paramcount, const char *definition, char **strings, int16_t *int16s,
                   int32_t *int32s, int64_t *int64s, uint16_t *uint16s, uint32_t *uint32s,
                   uint64_t *uint64s, float *floats, double *doubles, int8_t *sbytes,
                   uint8_t *bytes)
{
    int ip = 0, i16 = 0, i32 = 0, i64 = 0, u16 = 0, u32 = 0, u64 = 0, fl = 0, db = 0, sb = 0, by = 0;
    int n = 0, len, k;
    ffi_type **types, *rtype;
    void **avalues;
    value *vals, rv;
    void **refs;
    ffi_cif cif;
    void *lib, *fn;
    char *result = NULL, buf[64];
    (void)calltype;

    if (!dllname || !fname || paramcount < 0)
        return fail();
    if (!definition)
        definition = "";
    len = (int)strlen(definition);

    switch (retdefinition) {
    case 0: rtype = &ffi_type_void; break;
    case 'c': rtype = &ffi_type_schar; break;
    case 'C': rtype = &ffi_type_uint8; break;
    case 's': rtype = &ffi_type_sint16; break;
    case 'S': rtype = &ffi_type_uint16; break;
    case 'i': rtype = &ffi_type_sint32; break;
    case 'I': rtype = &ffi_type_uint32; break;
    case 'l': rtype = &ffi_type_sint64; break;
    case 'L': rtype = &ffi_type_uint64; break;
    case 'f': rtype = &ffi_type_float; break;
    case 'd': rtype = &ffi_type_double; break;
    case 'p': rtype = &ffi_type_pointer; break;
    default: return fail();
    }

    types = calloc(len + 1, sizeof *types);
    avalues = calloc(len + 1, sizeof *avalues);
    vals = calloc(len + 1, sizeof *vals);
    refs = calloc(len + 1, sizeof *refs);
    if (!types || !avalues || !vals || !refs)
        goto done;

    for (k = 0; k < len; k++) {
        value *v = &vals[n];
        ffi_type *t;
        switch (definition[k]) {
        case '*':
            if (n > 0 && avalues[n - 1] != &refs[n - 1]) {   /* pass the previous value by address */
                refs[n - 1] = avalues[n - 1];
                avalues[n - 1] = &refs[n - 1];
                types[n - 1] = &ffi_type_pointer;
            }
            continue;
        case 'n': v->p = NULL; t = &ffi_type_pointer; break;
        case 'b': v->i8 = sbytes[sb++]; t = &ffi_type_sint8; break;
        case 'B': v->u8 = bytes[by++]; t = &ffi_type_uint8; break;
        case 's': v->i16 = int16s[i16++]; t = &ffi_type_sint16; break;
        case 'S': v->u16 = uint16s[u16++]; t = &ffi_type_uint16; break;
        case 'i': v->i32 = int32s[i32++]; t = &ffi_type_sint32; break;
        case 'I': v->u32 = uint32s[u32++]; t = &ffi_type_uint32; break;
        case 'l': v->i64 = int64s[i64++]; t = &ffi_type_sint64; break;
        case 'L': v->u64 = uint64s[u64++]; t = &ffi_type_uint64; break;
        case 'f': v->f = floats[fl++]; t = &ffi_type_float; break;
        case 'd': v->d = doubles[db++]; t = &ffi_type_double; break;
        case 'p': v->p = strings[ip++]; t = &ffi_type_pointer; break;
        case 't': v->p = (void *)(intptr_t)int64s[i64++]; t = &ffi_type_pointer; break;
        default: goto done;                        /* unknown parameter code */
        }
        types[n] = t;
        avalues[n] = v;
        n++;
    }
    if (n != paramcount)
        goto done;
    if (!(lib = open_lib(dllname)) || !(fn = dlsym(lib, fname)))
        goto done;
    if (ffi_prep_cif(&cif, FFI_DEFAULT_ABI, (unsigned)n, rtype, types) != FFI_OK)
        goto done;

    memset(&rv, 0, sizeof rv);
    ffi_call(&cif, FFI_FN(fn), &rv, avalues);

    /* Integer results narrower than a register come back widened to ffi_arg. */
    switch (retdefinition) {
    case 0: result = text(""); break;
    case 'c': {
        unsigned char c = (unsigned char)rv.ret;      /* one character; 0x80-0xFF as Latin-1 */
        if (c < 0x80) { buf[0] = (char)c; buf[1] = 0; }
        else { buf[0] = (char)(0xC0 | (c >> 6)); buf[1] = (char)(0x80 | (c & 0x3F)); buf[2] = 0; }
        result = text(buf);
        break;
    }
    case 'C': snprintf(buf, sizeof buf, "%u", (unsigned)(uint8_t)rv.ret); result = text(buf); break;
    case 's': snprintf(buf, sizeof buf, "%d", (int)(int16_t)rv.ret); result = text(buf); break;
    case 'S': snprintf(buf, sizeof buf, "%u", (unsigned)(uint16_t)rv.ret); result = text(buf); break;
    case 'i': snprintf(buf, sizeof buf, "%d", (int)(int32_t)rv.ret); result = text(buf); break;
    case 'I': snprintf(buf, sizeof buf, "%u", (unsigned)(uint32_t)rv.ret); result = text(buf); break;
    case 'l': snprintf(buf, sizeof buf, "%lld", (long long)rv.i64); result = text(buf); break;
    case 'L': snprintf(buf, sizeof buf, "%llu", (unsigned long long)rv.u64); result = text(buf); break;
    case 'f': result = format_real(rv.f, 9); break;
    case 'd': result = format_real(rv.d, 17); break;
    case 'p': result = text(rv.p ? (const char *)rv.p : ""); break;
    }

done:
    free(types);
    free(avalues);
    free(vals);
    free(refs);
    return result ? result : fail();
}

/* Looked up by dllfunction, never invoked. */
void *ReleaseStructPTR(void) { return NULL; }

/* ToolTip(text[, time, width]): no tooltip window exists here; the caller's old handle (always 0)
 * is handed back, so the script gets 0 as "no window". */
void *SputnikToolTip(int n, const char *text_, int x, int y, void *oldHWND)
{
    (void)n; (void)text_; (void)x; (void)y;
    return oldHWND;
}

/* toolTipKill(handle): nothing to close; 0 means no tooltip window remains. */
void *rATStart(int n, const char *text_, int x, int y, void *oldHWND)
{
    (void)n; (void)text_; (void)x; (void)y; (void)oldHWND;
    return NULL;
}

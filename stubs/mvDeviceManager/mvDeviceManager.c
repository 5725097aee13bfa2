/* Stand-in for the camera maker's native device manager: simulates cameras (a property tree,
 * devices, image requests) so the project's code runs without hardware.
 *
 * Written from the DllImport declarations in welbeRo.Acquire.mvDisplay and ellevo.acquire and
 * their callers. The tree's contents are described in mvDeviceManager.tree (assembled into the
 * library, see TREE_FILE below); this file holds the handle table, the OBJ_* access to the tree
 * and the DMR_* device functions.
 * Handles: (slot << 16) | index of the element in its parent list. One global mutex guards all. */
#define _GNU_SOURCE
#include <ctype.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))

/* the tree description, assembled in from the text file next to this source */
__asm__(".section .rodata\n.global mvdm_tree_text\n.hidden mvdm_tree_text\nmvdm_tree_text:\n.incbin \"" TREE_FILE "\"\n.byte 0\n.previous\n");
extern const char mvdm_tree_text[];

/* ------------------------------------------------------------------ error codes (ellevo.acquire enums) */
enum {
	PH_NOT_A_LIST = -2000, PH_NOT_A_PROPERTY = -2001, PH_NOT_A_METHOD = -2002, PH_NO_WRITE_RIGHTS = -2004,
	PH_NO_MODIFY_SIZE_RIGHTS = -2005, PH_INVALID_PROP_VALUE = -2012, PH_VAL_ID_OUT_OF_BOUNDS = -2014,
	PH_DICT_NOT_DEFINED = -2015, PH_INVALID_VALUE_TYPE = -2016, PH_TOO_LARGE = -2017, PH_TOO_SMALL = -2018,
	PH_NOT_FOUND = -2019, PH_ID_INVALID = -2021, PH_INVALID_INPUT = -2029, PH_BUFFER_TOO_SMALL = -2031,
	PH_WRONG_PARAM_COUNT = -2032,
	DMR_DEV_NOT_FOUND = -2100, DMR_DEV_CANNOT_OPEN = -2103, DMR_NOT_INITIALIZED = -2104, DMR_DRV_CANNOT_OPEN = -2105,
	DMR_INVALID_PARAMETER = -2108, DEV_HANDLE_INVALID = -2111, DEV_CREATE_SETTING_FAILED = -2114,
	DEV_INVALID_REQUEST_NUMBER = -2116, DEV_NO_FREE_REQUEST_AVAILABLE = -2118, DEV_INVALID_RTC_NUMBER = -2121,
	DMR_INPUT_BUFFER_TOO_SMALL = -2123, DMR_FEATURE_NOT_AVAILABLE = -2127, DMR_EXECUTION_PROHIBITED = -2128,
	DMR_FILE_NOT_FOUND = -2129, DMR_INVALID_LICENCE = -2130, DMR_TIMEOUT = -2134, DMR_WAIT_ABANDONED = -2135,
	DMR_EXECUTION_FAILED = -2136, DEV_REQUEST_ALREADY_IN_USE = -2137, DEV_REQUEST_BUFFER_INVALID = -2138,
	DMR_FILE_ACCESS_ERROR = -2143, DMR_INVALID_QUEUE_SELECTION = -2144
};
enum { CT_PROP = 0x10000, CT_LIST = 0x20000, CT_METH = 0x40000 };
enum { VT_INT = 1, VT_FLOAT = 2, VT_PTR = 3, VT_STR = 4, VT_I64 = 5 };
enum { F_R = 1, F_W = 2, F_FIX = 4, F_INV = 0x10, F_COMB = 0x20 };
enum { FAM_BF = 1, FAM_BC = 2, FAM_VD = 4, FAM_FG = 8, FAM_COLOUR = 16, FAM_MONO = 32 };
enum { H_REQCOUNT = 1, H_PROGSIZE, H_RTMODE, M_RESETSTATS, M_TRIGSW, M_MOTOR, M_NOP };
enum { RS_IDLE = 0, RS_READY = 3 };

/* ------------------------------------------------------------------ the tree */
typedef union { int64_t i; double f; void *p; struct { char *s; int n; } s; } Val;
typedef struct { char *name; int64_t i; double f; } DictEntry;
typedef struct { int n; DictEntry *e; } Dict;
typedef struct Dev Dev;
typedef struct Node Node;
struct Node {
	int h, nkid, cnt, nval, maxval, ndef, lim, owndict, chg, chgattr, isdef, hook, detached, noup, indrv;
	unsigned type, flags;
	char *name, *doc, *fmt, *cd;
	Node *parent, **kid;
	Val *v, *def, hi, lo, st; /* lim bits: 1 max, 2 min, 4 step */
	Dict *dict;
	Dev *dev;
};
#define VT(n) ((int)((n)->type & 0xFF))
#define ISPROP(n) (((n)->type & CT_PROP) != 0)
#define ISLIST(n) ((n)->type == CT_LIST)

#define MAXOBJ 32768
static Node *tab[MAXOBJ];
static int freeq[MAXOBJ], fq_head, fq_tail, fq_n, nextid = 1;
static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cnd;

static char *xstrdup(const char *s) { return s ? strdup(s) : NULL; }
static int closed(Dev *d);
static Node *N(int h)
{
	int id = h >> 16;
	if (h <= 0 || id <= 0 || id >= MAXOBJ || !tab[id] || tab[id]->h != h) return NULL;
	return tab[id]->indrv && closed(tab[id]->dev) ? NULL : tab[id]; /* the driver tree of a closed device is refused */
}
static Node *mk(Node *parent, unsigned type, const char *name)
{
	int id, idx = 0;
	Node *n;
	if (nextid < MAXOBJ) id = nextid++;
	else if (fq_n) { id = freeq[fq_head]; fq_head = (fq_head + 1) % MAXOBJ; fq_n--; }
	else return NULL;
	n = calloc(1, sizeof *n);
	n->type = type; n->name = xstrdup(name); n->flags = F_R | F_W; n->isdef = 1; n->chg = 1;
	if (parent) {
		idx = parent->nkid;
		parent->kid = realloc(parent->kid, (parent->nkid + 1) * sizeof(Node *));
		parent->kid[parent->nkid++] = n; parent->cnt++; parent->chg++;
		n->parent = parent; n->dev = parent->dev; n->indrv = parent->indrv;
	}
	n->h = (id << 16) | idx;
	tab[id] = n;
	return n;
}
static void freevals(Node *n, Val *v, int cnt)
{
	if (v && VT(n) == VT_STR) for (int i = 0; i < cnt; i++) free(v[i].s.s);
	free(v);
}
static void dictfree(Dict *d) { if (!d) return; for (int i = 0; i < d->n; i++) free(d->e[i].name); free(d->e); free(d); }
static void delnode(Node *n)
{
	for (int i = 0; i < n->nkid; i++) if (n->kid[i]) { n->kid[i]->parent = NULL; delnode(n->kid[i]); }
	if (n->parent && !n->detached) {
		Node *p = n->parent;
		p->kid[n->h & 0xFFFF] = NULL; p->cnt--; p->chg++;
		while (p->nkid && !p->kid[p->nkid - 1]) p->nkid--;
	}
	int id = n->h >> 16;
	tab[id] = NULL; freeq[fq_tail] = id; fq_tail = (fq_tail + 1) % MAXOBJ; fq_n++;
	freevals(n, n->v, n->nval); freevals(n, n->def, n->ndef);
	if (n->owndict) dictfree(n->dict);
	free(n->kid); free(n->name); free(n->doc); free(n->fmt); free(n->cd); free(n);
}
static Node *kidn(Node *l, const char *name)
{
	if (!l || !name) return NULL;
	for (int i = 0; i < l->nkid; i++) if (l->kid[i] && !strcmp(l->kid[i]->name, name)) return l->kid[i];
	return NULL;
}
static Node *kidi(Node *l, int idx) { return l && idx >= 0 && idx < l->nkid ? l->kid[idx] : NULL; }
static Node *path(Node *base, const char *p)
{
	char buf[512], *s, *save = NULL;
	if (!p || strlen(p) >= sizeof buf) return NULL;
	strcpy(buf, p);
	for (s = strtok_r(buf, "/", &save); s && base; s = strtok_r(NULL, "/", &save)) base = kidn(base, s);
	return base;
}
static Val dupval(Node *n, Val v)
{
	if (VT(n) == VT_STR) { char *s = malloc(v.s.n + 1); memcpy(s, v.s.s ? v.s.s : "", v.s.n); s[v.s.n] = 0; v.s.s = s; }
	return v;
}
static Val *dupvals(Node *n, Val *v, int cnt)
{
	Val *r = calloc(cnt ? cnt : 1, sizeof(Val));
	for (int i = 0; i < cnt; i++) r[i] = dupval(n, v[i]);
	return r;
}
static Dict *dictdup(Dict *d)
{
	Dict *r = calloc(1, sizeof *r);
	r->n = d->n; r->e = calloc(d->n ? d->n : 1, sizeof(DictEntry));
	for (int i = 0; i < d->n; i++) { r->e[i] = d->e[i]; r->e[i].name = strdup(d->e[i].name); }
	return r;
}
static Node *clonenode(Node *src, Node *parent, const char *name)
{
	Node *n = mk(parent, src->type, name ? name : src->name);
	if (!n) return NULL;
	n->flags = src->flags; n->doc = xstrdup(src->doc); n->fmt = xstrdup(src->fmt); n->cd = xstrdup(src->cd);
	n->nval = src->nval; n->maxval = src->maxval; n->ndef = src->ndef; n->lim = src->lim;
	n->hi = src->hi; n->lo = src->lo; n->st = src->st; n->hook = src->hook; n->isdef = src->isdef;
	n->dev = src->dev;
	if (ISPROP(src)) { n->v = dupvals(src, src->v, src->nval); n->def = dupvals(src, src->def, src->ndef); }
	n->dict = src->owndict ? dictdup(src->dict) : src->dict; n->owndict = src->owndict;
	for (int i = 0; i < src->nkid; i++) if (src->kid[i]) clonenode(src->kid[i], n, NULL);
	return n;
}

/* ------------------------------------------------------------------ templates from the tree text */
typedef struct T {
	char kind, *name, *vals, *hi, *lo, *st, *fmt, *doc, *cd;
	unsigned type, flags;
	int maxval, fam, rep, rep0, hook;
	Dict *dict;
	struct T **kid;
	int nkid;
} T;
typedef struct { char *name; Dict *d; } NamedDict;
static NamedDict *dicts; static int ndicts;
static T **blocks; static int nblocks;

static Dict *finddict(const char *name)
{
	for (int i = 0; i < ndicts; i++) if (!strcmp(dicts[i].name, name)) return dicts[i].d;
	return NULL;
}
static T *block(const char *name)
{
	for (int i = 0; i < nblocks; i++) if (!strcmp(blocks[i]->name, name)) return blocks[i];
	return NULL;
}
/* splits a line into tokens at blanks; "..." groups blanks into one token (quotes dropped) */
static int tokens(char *s, char **tok, int max)
{
	int n = 0;
	while (*s && n < max) {
		while (*s == ' ' || *s == '\t') s++;
		if (!*s || *s == '#') break;
		char *o = s, *w = s;
		tok[n++] = o;
		while (*s && *s != ' ' && *s != '\t') {
			if (*s == '"') { s++; while (*s && *s != '"') *w++ = *s++; if (*s) s++; }
			else *w++ = *s++;
		}
		if (*s) s++;
		*w = 0;
	}
	return n;
}
static const char *hooknames[] = { "", "reqcount", "progsize", "rtmode", "resetstats", "trigsw", "motor", "nop", NULL };
static void parsetree(void)
{
	char *text = strdup(mvdm_tree_text), *line, *save = NULL, *tok[64];
	T *stack[32] = { 0 };
	for (line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
		int ind = 0;
		while (line[ind] == ' ') ind++;
		int nt = tokens(line, tok, 64), depth = ind / 2;
		if (!nt) continue;
		if (!strcmp(tok[0], "dict")) {
			Dict *d = calloc(1, sizeof *d);
			d->e = calloc(nt, sizeof(DictEntry));
			for (int i = 2; i < nt; i++) {
				char *c = strrchr(tok[i], ':');
				*c = 0;
				d->e[d->n].name = strdup(tok[i]); d->e[d->n].i = strtoll(c + 1, NULL, 0); d->e[d->n].f = strtod(c + 1, NULL);
				d->n++;
			}
			dicts = realloc(dicts, (ndicts + 1) * sizeof *dicts);
			dicts[ndicts].name = strdup(tok[1]); dicts[ndicts++].d = d;
			continue;
		}
		T *t = calloc(1, sizeof *t);
		if (!strcmp(tok[0], "block")) {
			t->name = strdup(tok[1]); t->type = CT_LIST;
			blocks = realloc(blocks, (nblocks + 1) * sizeof *blocks);
			blocks[nblocks++] = stack[0] = t;
			continue;
		}
		static const char *kinds[] = { "L", "I", "F", "P", "S", "I64", "M" };
		static const unsigned types[] = { CT_LIST, CT_PROP | VT_INT, CT_PROP | VT_FLOAT, CT_PROP | VT_PTR, CT_PROP | VT_STR, CT_PROP | VT_I64, CT_METH };
		for (int k = 0; k < 7; k++) if (!strcmp(tok[0], kinds[k])) t->type = types[k];
		t->name = strdup(tok[1]); t->flags = F_R | F_W;
		for (int i = 2; i < nt; i++) {
			char *a = tok[i];
			if (!strcmp(a, "ro")) t->flags &= ~F_W;
			else if (!strcmp(a, "inv")) t->flags |= F_INV;
			else if (!strcmp(a, "comb")) t->flags |= F_COMB;
			else if (!strcmp(a, "fix")) t->flags |= F_FIX;
			else if (a[0] == '=') t->vals = strdup(a + 1);
			else if (!strncmp(a, "max=", 4)) t->hi = strdup(a + 4);
			else if (!strncmp(a, "min=", 4)) t->lo = strdup(a + 4);
			else if (!strncmp(a, "step=", 5)) t->st = strdup(a + 5);
			else if (!strncmp(a, "f=", 2)) t->fmt = strdup(a + 2);
			else if (!strncmp(a, "doc=", 4)) t->doc = strdup(a + 4);
			else if (!strncmp(a, "cd=", 3)) t->cd = strdup(a + 3);
			else if (!strncmp(a, "n=", 2)) t->maxval = atoi(a + 2);
			else if (!strncmp(a, "d=", 2)) t->dict = finddict(a + 2);
			else if (!strncmp(a, "x=", 2)) { for (int k = 1; hooknames[k]; k++) if (!strcmp(a + 2, hooknames[k])) t->hook = k; }
			else if (a[0] == '*') { t->rep = atoi(a + 1); char *p = strchr(a, '+'); t->rep0 = p ? atoi(p + 1) : 0; }
			else if (a[0] == '@') {
				static const char *codes[] = { "BF", "BC", "VD", "FG", "C", "M" };
				char *save2 = NULL;
				for (char *c = strtok_r(a + 1, ",", &save2); c; c = strtok_r(NULL, ",", &save2))
					for (int k = 0; k < 6; k++) if (!strcmp(c, codes[k])) t->fam |= 1 << k;
			}
		}
		T *p = depth > 0 && depth < 32 ? stack[depth - 1] : NULL;
		if (!p) { free(t); continue; }
		p->kid = realloc(p->kid, (p->nkid + 1) * sizeof(T *));
		p->kid[p->nkid++] = t;
		stack[depth] = t;
	}
	free(text);
}

/* ------------------------------------------------------------------ devices and requests */
typedef struct { int channelOffset, linePitch, pixelPitch; char desc[8192]; } ChannelC;
typedef struct { int bytesPerPixel, height, width, pixelFormat, size; void *data; int channelCount; ChannelC *channels; } ImageBufferC;
typedef struct {
	int frameID, frameNr, exposeStart_us, exposeTime_us, transferDelay_us; double gain_dB; int timeStamp_us;
	double imageAverage; int videoChannel, cameraOutputUsed, lineCounter; double missingData_pc;
} RequestInfoC;
typedef struct { unsigned result; int state; } RequestResultC;
typedef struct { unsigned count, ts_low, ts_high; } EventDataC;
typedef struct {
	Node *n; uint8_t *buf; size_t cap; int queued, rc, bits[4];
	ImageBufferC ib; ChannelC ch[4]; RequestInfoC info;
} Req;
struct Dev {
	Node *list, *drv, *kept; /* kept: the driver tree while the device is closed */
	char fam[64], ser[64], prod[64];
	int code, colour, present, nreq, *queue, nq;
	Req *req;
	unsigned frame, evpend;
	double t0, tfirst;
};
static Dev *devs[256];
static int ndev, refcnt;
static Node *root;

static double now(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec + t.tv_nsec * 1e-9; }
static int64_t gI(Node *b, const char *p) { Node *n = path(b, p); return n && ISPROP(n) && n->nval ? (VT(n) == VT_FLOAT ? (int64_t)n->v[0].f : n->v[0].i) : 0; }
static double gF(Node *b, const char *p) { Node *n = path(b, p); return n && ISPROP(n) && n->nval ? (VT(n) == VT_FLOAT ? n->v[0].f : (double)n->v[0].i) : 0; }
static const char *gS(Node *b, const char *p) { Node *n = path(b, p); return n && VT(n) == VT_STR && n->nval ? n->v[0].s.s : ""; }
/* internal writes: no checks, value count grows as needed */
static void setcount(Node *n, int cnt)
{
	if (cnt == n->nval) return;
	if (cnt < n->nval) { if (VT(n) == VT_STR) for (int i = cnt; i < n->nval; i++) free(n->v[i].s.s); }
	else {
		n->v = realloc(n->v, cnt * sizeof(Val));
		for (int i = n->nval; i < cnt; i++) { Val z = { 0 }; n->v[i] = n->ndef ? dupval(n, n->def[0]) : dupval(n, z); }
	}
	n->nval = cnt; if (n->maxval < cnt) n->maxval = cnt;
	n->chg++;
}
static void sV(Node *n, int idx, Val v)
{
	if (!n) return;
	if (idx >= n->nval) setcount(n, idx + 1);
	if (VT(n) == VT_STR) { free(n->v[idx].s.s); v = dupval(n, v); }
	n->v[idx] = v; n->chg++; n->isdef = 0;
}
static void sIn(Node *n, int idx, int64_t i) { Val v; if (n && VT(n) == VT_FLOAT) v.f = (double)i; else v.i = i; sV(n, idx, v); }
static void sI(Node *b, const char *p, int64_t i) { sIn(path(b, p), 0, i); }
static void sF(Node *b, const char *p, double f) { Node *n = path(b, p); Val v; if (n && VT(n) != VT_FLOAT) v.i = (int64_t)f; else v.f = f; sV(n, 0, v); }
static void sSn(Node *n, int idx, const char *s) { Val v; v.s.s = (char *)s; v.s.n = (int)strlen(s); if (n && VT(n) == VT_STR) sV(n, idx, v); }
static void sS(Node *b, const char *p, const char *s) { sSn(path(b, p), 0, s); }

static Dev *devof(int h, int wantOpen)
{
	for (int i = 0; i < ndev; i++) {
		Dev *d = devs[i];
		if ((d->list->h == h && (!wantOpen || d->drv)) || (d->drv && d->drv->h == h)) return d;
	}
	return NULL;
}
static int closed(Dev *d) { return d && !d->drv; }
static Node *drvlist(Dev *d, const char *name) { return kidn(d->drv, name); }

static int famok(Dev *d, int fam)
{
	if ((fam & 15) && !(fam & d->code)) return 0;
	if ((fam & FAM_COLOUR) && !d->colour) return 0;
	if ((fam & FAM_MONO) && d->colour) return 0;
	return 1;
}
static void subst(char *out, size_t sz, const char *name, int idx)
{
	const char *h = strchr(name, '#');
	if (!h) snprintf(out, sz, "%s", name);
	else snprintf(out, sz, "%.*s%d%s", (int)(h - name), name, idx, h + 1);
}
static int parseraw(int vt, const char *s, Val *v);
static void limit(int vt, const char *s, Val *v, int *lim, int bit) { if (s && parseraw(vt, s, v) == 0) *lim |= bit; }
static Node *inst1(T *t, Node *parent, Dev *d, int idx);
static void inst(T *t, Node *parent, Dev *d)
{
	if (t->fam && !famok(d, t->fam)) return;
	if (t->rep) for (int k = 0; k < t->rep; k++) inst1(t, parent, d, t->rep0 + k);
	else inst1(t, parent, d, 0);
}
static Node *inst1(T *t, Node *parent, Dev *d, int idx)
{
	char name[256];
	subst(name, sizeof name, t->name, idx);
	Node *n = mk(parent, t->type, name);
	if (!n) return NULL;
	n->dev = d; n->flags = t->flags; n->doc = xstrdup(t->doc); n->fmt = xstrdup(t->fmt); n->cd = xstrdup(t->cd);
	n->dict = t->dict; n->hook = t->hook;
	if (ISPROP(n)) {
		int vt = VT(n), cnt = 0;
		n->v = calloc(64, sizeof(Val));
		if (t->vals) {
			if (vt == VT_STR) { char s[256]; subst(s, sizeof s, t->vals, idx); n->v[0].s.s = strdup(s); n->v[0].s.n = strlen(s); cnt = 1; }
			else {
				char *dup = strdup(t->vals), *save = NULL;
				for (char *s = strtok_r(dup, ",", &save); s && cnt < 64; s = strtok_r(NULL, ",", &save))
					if (parseraw(vt, s, &n->v[cnt]) == 0) cnt++;
				free(dup);
			}
		}
		if (!cnt) { cnt = 1; if (vt == VT_STR) n->v[0].s.s = strdup(""); }
		n->nval = cnt; n->maxval = t->maxval > cnt ? t->maxval : cnt;
		n->def = dupvals(n, n->v, cnt); n->ndef = cnt;
		limit(vt, t->hi, &n->hi, &n->lim, 1); limit(vt, t->lo, &n->lo, &n->lim, 2); limit(vt, t->st, &n->st, &n->lim, 4);
	}
	for (int i = 0; i < t->nkid; i++) inst(t->kid[i], n, d);
	return n;
}
static void instblock(const char *name, Node *into, Dev *d)
{
	T *b = block(name);
	if (b) for (int i = 0; i < b->nkid; i++) inst(b->kid[i], into, d);
}

/* ------------------------------------------------------------------ values: parse, format, check */
static int parseraw(int vt, const char *s, Val *v)
{
	char *e;
	while (isspace((unsigned char)*s)) s++;
	if (!*s) return PH_INVALID_PROP_VALUE;
	if (vt == VT_FLOAT) v->f = strtod(s, &e);
	else if (vt == VT_PTR) v->p = (void *)(uintptr_t)strtoull(s, &e, 0);
	else if (*s == '-') v->i = strtoll(s, &e, 0);
	else v->i = (int64_t)strtoull(s, &e, 0);
	while (isspace((unsigned char)*e)) e++;
	return *e ? PH_INVALID_PROP_VALUE : 0;
}
static int parseval(Node *n, const char *s, Val *v)
{
	int vt = VT(n);
	if (vt == VT_STR) { v->s.s = (char *)s; v->s.n = (int)strlen(s); return 0; }
	if (n->dict) {
		int64_t acc = 0, any = 0;
		char buf[1024], *tok, *save = NULL;
		snprintf(buf, sizeof buf, "%s", s);
		for (tok = strtok_r(buf, "|", &save); tok; tok = strtok_r(NULL, "|", &save)) {
			while (*tok == ' ') tok++;
			char *e = tok + strlen(tok);
			while (e > tok && e[-1] == ' ') *--e = 0;
			int k;
			for (k = 0; k < n->dict->n && strcmp(n->dict->e[k].name, tok); k++);
			if (k == n->dict->n) { any = -1; break; }
			if (vt == VT_FLOAT) { v->f = n->dict->e[k].f; return 0; }
			acc |= n->dict->e[k].i; any++;
		}
		if (any == 1 || (any > 1 && (n->flags & F_COMB))) { v->i = acc; return 0; }
	}
	if (n->fmt && !strcmp(n->fmt, "IPv4") && strchr(s, '.')) {
		unsigned a, b, c, d;
		if (sscanf(s, "%u.%u.%u.%u", &a, &b, &c, &d) != 4 || a > 255 || b > 255 || c > 255 || d > 255) return PH_INVALID_PROP_VALUE;
		v->i = (int32_t)((a << 24) | (b << 16) | (c << 8) | d);
		return 0;
	}
	return parseraw(vt, s, v);
}
/* builds a printf format for one value from a caller's format; NULL if it does not fit the type */
static char *userfmt(const char *f, int vt)
{
	const char *p = f, *conv = NULL;
	for (; *p; p++) {
		if (*p != '%') continue;
		if (p[1] == '%') { p++; continue; }
		if (conv) return NULL;
		conv = p;
	}
	if (!conv) return NULL;
	const char *q = conv + 1;
	while (*q && strchr("-+ #0", *q)) q++;
	while (isdigit((unsigned char)*q) || *q == '.') q++;
	const char *mods = q;
	while (*q && strchr("hlLqjzt", *q)) q++;
	const char *ok = vt == VT_FLOAT ? "eEfFgGaA" : vt == VT_STR ? "s" : vt == VT_PTR ? "pxX" : "diouxXc";
	if (!*q || !strchr(ok, *q)) return NULL;
	char *r = malloc(strlen(f) + 4);
	sprintf(r, "%.*s%s%c%s", (int)(mods - f), f, (vt == VT_INT || vt == VT_I64 || (vt == VT_PTR && *q != 'p')) ? "ll" : "", *q, q + 1);
	return r;
}
static char *fmtval(Node *n, Val v, const char *uf, int *err)
{
	int vt = VT(n);
	char b[128], *r = NULL;
	*err = 0;
	if (!(uf && *uf) && n->dict && vt != VT_STR)
		for (int k = 0; k < n->dict->n; k++)
			if (vt == VT_FLOAT ? n->dict->e[k].f == v.f : n->dict->e[k].i == v.i) return strdup(n->dict->e[k].name);
	const char *f = (uf && *uf) ? uf : n->fmt ? n->fmt : "";
	if (!strcmp(f, "IPv4") && vt != VT_STR) {
		uint32_t a = (uint32_t)v.i;
		snprintf(b, sizeof b, "%u.%u.%u.%u", a >> 24, (a >> 16) & 255, (a >> 8) & 255, a & 255);
		return strdup(b);
	}
	if (!*f) {
		if (vt == VT_STR) { r = malloc(v.s.n + 1); memcpy(r, v.s.s, v.s.n); r[v.s.n] = 0; return r; }
		if (vt == VT_FLOAT) snprintf(b, sizeof b, "%.3f", v.f);
		else if (vt == VT_PTR) snprintf(b, sizeof b, "%p", v.p);
		else snprintf(b, sizeof b, "%lld", (long long)v.i);
		return strdup(b);
	}
	char *uf2 = userfmt(f, vt);
	if (!uf2) { *err = PH_INVALID_INPUT; return NULL; }
	int len;
#define FMT2(...) do { len = snprintf(NULL, 0, uf2, __VA_ARGS__); r = malloc(len + 1); snprintf(r, len + 1, uf2, __VA_ARGS__); } while (0)
	if (vt == VT_FLOAT) FMT2(v.f);
	else if (vt == VT_STR) FMT2(v.s.s);
	else if (vt == VT_PTR) { if (strchr(uf2, 'p')) FMT2(v.p); else FMT2((unsigned long long)(uintptr_t)v.p); }
	else FMT2((long long)v.i);
	free(uf2);
	return r;
}
static int getv(Node *n, int idx, Val *out)
{
	if (idx >= 0) { if (idx >= n->nval) return PH_VAL_ID_OUT_OF_BOUNDS; *out = n->v[idx]; return 0; }
	if (idx == -1 && (n->lim & 1)) { *out = n->hi; return 0; }
	if (idx == -2 && (n->lim & 2)) { *out = n->lo; return 0; }
	if (idx == -3 && (n->lim & 4)) { *out = n->st; return 0; }
	return PH_VAL_ID_OUT_OF_BOUNDS;
}
static void hook_post(Node *n);
static int setchk(Node *n, int idx, Val v)
{
	int vt = VT(n);
	if (!(n->flags & F_W)) return PH_NO_WRITE_RIGHTS;
	if (idx < 0) return PH_VAL_ID_OUT_OF_BOUNDS;
	if (n->dict && vt != VT_STR && vt != VT_PTR) {
		int64_t all = 0; int k;
		for (k = 0; k < n->dict->n; k++) {
			if (vt == VT_FLOAT ? n->dict->e[k].f == v.f : n->dict->e[k].i == v.i) break;
			all |= n->dict->e[k].i;
		}
		if (k == n->dict->n && !(vt != VT_FLOAT && (n->flags & F_COMB) && (v.i & ~all) == 0)) return PH_INVALID_PROP_VALUE;
	}
	if (vt == VT_INT || vt == VT_I64) {
		if ((n->lim & 1) && v.i > n->hi.i) return PH_TOO_LARGE;
		if ((n->lim & 2) && v.i < n->lo.i) return PH_TOO_SMALL;
		if ((n->lim & 4) && n->st.i > 0) { int64_t lo = (n->lim & 2) ? n->lo.i : 0; v.i = lo + (v.i - lo) / n->st.i * n->st.i; }
	} else if (vt == VT_FLOAT) {
		if ((n->lim & 1) && v.f > n->hi.f) return PH_TOO_LARGE;
		if ((n->lim & 2) && v.f < n->lo.f) return PH_TOO_SMALL;
	}
	if (idx >= n->nval && (idx >= n->maxval || (n->flags & F_FIX))) return PH_VAL_ID_OUT_OF_BOUNDS;
	sV(n, idx, v);
	hook_post(n);
	return 0;
}

/* ------------------------------------------------------------------ OBJ_* entry points */
#define LOCKED(body) do { int r_; pthread_mutex_lock(&mtx); r_ = (body); pthread_mutex_unlock(&mtx); return r_; } while (0)
#define NODE(h) Node *n = N(h); do { if (!n) return PH_ID_INVALID; } while (0)
#define PROP(h, vt) NODE(h); do { if (!ISPROP(n)) return PH_NOT_A_PROPERTY; if ((vt) && VT(n) != (vt)) return PH_INVALID_VALUE_TYPE; } while (0)

static int outs(char *buf, int sz, const char *s, int err)
{
	size_t l = strlen(s);
	if (!buf || sz <= 0) return err;
	if ((int)l >= sz) { memcpy(buf, s, sz - 1); buf[sz - 1] = 0; return err; }
	memcpy(buf, s, l + 1);
	return 0;
}
static int checkhandle(int h, int mode) { (void)mode; return N(h) ? 0 : PH_ID_INVALID; }
API int OBJ_CheckHandle(int h, int mode) { LOCKED(checkhandle(h, mode)); }

static int getname(int h, char *buf, int sz, int what)
{
	NODE(h);
	const char *s = what == 0 ? n->name : what == 1 ? (n->doc ? n->doc : "") : (n->cd ? n->cd : "");
	if (what == 2 && !ISLIST(n)) return PH_NOT_A_LIST;
	return outs(buf, sz, s, PH_BUFFER_TOO_SMALL);
}
API int OBJ_GetName(int h, char *buf, int sz) { LOCKED(getname(h, buf, sz, 0)); }
API int OBJ_GetDisplayName(int h, char *buf, int sz) { LOCKED(getname(h, buf, sz, 0)); }
API int OBJ_GetDocString(int h, char *buf, int sz) { LOCKED(getname(h, buf, sz, 1)); }
API int OBJ_GetContentDesc(int h, char *buf, int sz) { LOCKED(getname(h, buf, sz, 2)); }

static int gettype(int h, unsigned *t) { NODE(h); if (t) *t = n->type; return 0; }
API int OBJ_GetType(int h, unsigned *t) { LOCKED(gettype(h, t)); }
static const char *typename(unsigned t)
{
	switch (t) {
	case CT_LIST: return "list";
	case CT_METH: return "meth";
	case CT_PROP | VT_INT: return "propInt";
	case CT_PROP | VT_FLOAT: return "propFloat";
	case CT_PROP | VT_PTR: return "propPtr";
	case CT_PROP | VT_STR: return "propString";
	case CT_PROP | VT_I64: return "propInt64";
	}
	return "undefined";
}
static int gettypes(int h, char *buf, int sz) { NODE(h); return outs(buf, sz, typename(n->type), PH_BUFFER_TOO_SMALL); }
API int OBJ_GetTypeS(int h, char *buf, int sz) { LOCKED(gettypes(h, buf, sz)); }
static int getflags(int h, unsigned *f) { NODE(h); if (f) *f = n->flags; return 0; }
API int OBJ_GetFlags(int h, unsigned *f) { LOCKED(getflags(h, f)); }
static int getflagss(int h, const char *sep, char *buf, int sz)
{
	static const char *names[] = { "readAccess", "writeAccess", "fixedSize", "userAllocatedMemory", "invisible", "allowValueCombinations" };
	char out[256] = "";
	NODE(h);
	for (int i = 0; i < 6; i++)
		if (n->flags & (1u << i)) { if (*out) strcat(out, sep ? sep : " | "); strcat(out, names[i]); }
	return outs(buf, sz, out, PH_BUFFER_TOO_SMALL);
}
API int OBJ_GetFlagsS(int h, const char *sep, char *buf, int sz) { LOCKED(getflagss(h, sep, buf, sz)); }
static int getparent(int h, int *p)
{
	NODE(h);
	if (!n->parent || n->noup) { if (p) *p = -1; return PH_INVALID_INPUT; }
	if (p) *p = n->parent->h;
	return 0;
}
API int OBJ_GetParent(int h, int *p) { LOCKED(getparent(h, p)); }
static int firstchild(int h, int *c)
{
	NODE(h);
	if (!ISLIST(n)) return PH_NOT_A_LIST;
	*c = -1;
	for (int i = 0; i < n->nkid; i++) if (n->kid[i]) { *c = n->kid[i]->h; break; }
	return 0;
}
API int OBJ_GetFirstChild(int h, int *c) { LOCKED(firstchild(h, c)); }
static int sibling(int h, int *s, int first)
{
	NODE(h);
	*s = -1;
	if (!n->parent || n->detached) { if (first) *s = h; return 0; }
	Node *p = n->parent;
	for (int i = first ? 0 : (n->h & 0xFFFF) + 1; i < p->nkid; i++) if (p->kid[i]) { *s = p->kid[i]->h; break; }
	return 0;
}
API int OBJ_GetNextSibling(int h, int *s) { LOCKED(sibling(h, s, 0)); }
API int OBJ_GetFirstSibling(int h, int *s) { LOCKED(sibling(h, s, 1)); }
static int elemcount(int h, int *c) { NODE(h); if (!ISLIST(n)) return PH_NOT_A_LIST; *c = n->cnt; return 0; }
API int OBJ_GetElementCount(int h, int *c) { LOCKED(elemcount(h, c)); }
static int counters(int h, int *c, int attr) { NODE(h); *c = attr ? n->chgattr : n->chg; return 0; }
API int OBJ_GetChangedCounter(int h, int *c) { LOCKED(counters(h, c, 0)); }
API int OBJ_GetChangedCounterAttr(int h, int *c) { LOCKED(counters(h, c, 1)); }

/* depth first search: maxDepth 0 = whole subtree, n = n levels */
static Node *find(Node *l, const char *name, int mode, int maxDepth, int level)
{
	for (int i = 0; i < l->nkid; i++) {
		Node *k = l->kid[i];
		if (!k) continue;
		int skip = (ISLIST(k) && (mode & 2)) || (k->type == CT_METH && (mode & 4)) || (ISPROP(k) && (mode & 8));
		if (!skip && !strcmp(k->name, name)) return k;
		if (ISLIST(k) && (maxDepth == 0 || level < maxDepth)) { Node *r = find(k, name, mode, maxDepth, level + 1); if (r) return r; }
	}
	return NULL;
}
static int gethandleex(int hl, const char *name, int *h, int mode, int depth)
{
	NODE(hl);
	if (!ISLIST(n)) return PH_NOT_A_LIST;
	if (!name) return PH_INVALID_INPUT;
	Node *r = find(n, name, mode, depth, 1);
	*h = r ? r->h : -1;
	return r ? 0 : PH_NOT_FOUND;
}
API int OBJ_GetHandleEx(int hl, const char *name, int *h, int mode, int depth) { LOCKED(gethandleex(hl, name, h, mode, depth)); }
static int gethandle(int hl, const char *p, int *h)
{
	NODE(hl);
	Node *r = path(n, p);
	*h = r ? r->h : -1;
	return r ? 0 : PH_NOT_FOUND;
}
API int OBJ_GetHandle(int hl, const char *p, int *h) { LOCKED(gethandle(hl, p, h)); }
static int isdefault(int h, int *r) { NODE(h); *r = n->isdef; return 0; }
API int OBJ_IsDefault(int h, int *r) { LOCKED(isdefault(h, r)); }
static void restore(Node *n)
{
	if (ISPROP(n) && (n->flags & F_W)) {
		freevals(n, n->v, n->nval);
		n->v = dupvals(n, n->def, n->ndef); n->nval = n->ndef; n->isdef = 1; n->chg++;
		hook_post(n);
	}
	for (int i = 0; i < n->nkid; i++) if (n->kid[i]) restore(n->kid[i]);
}
static int restoredefault(int h) { NODE(h); restore(n); return 0; }
API int OBJ_RestoreDefault(int h) { LOCKED(restoredefault(h)); }

static int valcount(int h, int *c, int max) { PROP(h, 0); *c = max ? n->maxval : n->nval; return 0; }
API int OBJ_GetValCount(int h, int *c) { LOCKED(valcount(h, c, 0)); }
API int OBJ_GetMaxValCount(int h, int *c) { LOCKED(valcount(h, c, 1)); }
static int setvalcount(int h, int cnt)
{
	PROP(h, 0);
	if ((n->flags & F_FIX) || !(n->flags & F_W)) return PH_NO_MODIFY_SIZE_RIGHTS;
	if (cnt < 0 || cnt > n->maxval) return PH_VAL_ID_OUT_OF_BOUNDS;
	setcount(n, cnt); n->isdef = 0;
	return 0;
}
API int OBJ_SetValCount(int h, int cnt) { LOCKED(setvalcount(h, cnt)); }
static int removeval(int h, int idx)
{
	PROP(h, 0);
	if ((n->flags & F_FIX) || !(n->flags & F_W)) return PH_NO_MODIFY_SIZE_RIGHTS;
	if (idx < 0 || idx >= n->nval) return PH_VAL_ID_OUT_OF_BOUNDS;
	if (VT(n) == VT_STR) free(n->v[idx].s.s);
	memmove(n->v + idx, n->v + idx + 1, (n->nval - idx - 1) * sizeof(Val));
	n->nval--; n->chg++; n->isdef = 0;
	return 0;
}
API int OBJ_RemoveVal(int h, int idx) { LOCKED(removeval(h, idx)); }
static int isconst(int h, int c, int *r) { PROP(h, 0); *r = (c == -1 && (n->lim & 1)) || (c == -2 && (n->lim & 2)) || (c == -3 && (n->lim & 4)); return 0; }
API int OBJ_IsConstantDefined(int h, int c, int *r) { LOCKED(isconst(h, c, r)); }
static int dictsize(int h, int *s) { PROP(h, 0); *s = n->dict ? n->dict->n : 0; return 0; }
API int OBJ_GetDictSize(int h, int *s) { LOCKED(dictsize(h, s)); }
static int getformat(int h, char *buf, int sz)
{
	PROP(h, 0);
	const char *f = n->fmt ? n->fmt : VT(n) == VT_FLOAT ? "%.3f" : VT(n) == VT_STR ? "%s" : VT(n) == VT_PTR ? "%p" : "%d";
	return outs(buf, sz, f, PH_BUFFER_TOO_SMALL);
}
API int OBJ_GetFormatString(int h, char *buf, int sz) { LOCKED(getformat(h, buf, sz)); }

/* typed scalar, array and dictionary access, generated per C type */
#define TYPED(SUF, CT, VTY, FIELD)                                                                               \
	static int get##SUF(int h, CT *out, int idx) { PROP(h, VTY); Val v; int e = getv(n, idx, &v); if (!e && out) *out = (CT)v.FIELD; return e; } \
	API int OBJ_Get##SUF(int h, CT *out, int idx) { LOCKED(get##SUF(h, out, idx)); }                             \
	static int set##SUF(int h, CT val, int idx) { PROP(h, VTY); Val v; v.FIELD = val; return setchk(n, idx, v); } \
	API int OBJ_Set##SUF(int h, CT val, int idx) { LOCKED(set##SUF(h, val, idx)); }                              \
	static int geta##SUF(int h, CT *out, int cnt, int start)                                                     \
	{ PROP(h, VTY); if (start < 0 || cnt < 0 || start + cnt > n->nval) return PH_VAL_ID_OUT_OF_BOUNDS;          \
	  for (int i = 0; i < cnt; i++) { out[i] = (CT)n->v[start + i].FIELD; } return 0; }                              \
	API int OBJ_Get##SUF##Array(int h, CT *out, int cnt, int start) { LOCKED(geta##SUF(h, out, cnt, start)); }   \
	static int seta##SUF(int h, const CT *in, int cnt, int start)                                                \
	{ PROP(h, VTY); for (int i = 0; i < cnt; i++) { Val v; v.FIELD = in[i]; int e = setchk(n, start + i, v); if (e) return e; } return 0; } \
	API int OBJ_Set##SUF##Array(int h, const CT *in, int cnt, int start) { LOCKED(seta##SUF(h, in, cnt, start)); } \
	static int dicts##SUF(int h, char **names, int sz, CT *vals, int cnt)                                        \
	{ PROP(h, VTY); if (!n->dict) return PH_DICT_NOT_DEFINED;                                                   \
	  for (int i = 0; i < cnt && i < n->dict->n; i++) {                                                         \
		if (names && names[i]) outs(names[i], sz, n->dict->e[i].name, 0);                                        \
		if (vals) vals[i] = (CT)n->dict->e[i].FIELD; }                                                           \
	  return 0; }                                                                                                \
	API int OBJ_Get##SUF##DictEntries(int h, char **names, int sz, CT *vals, int cnt) { LOCKED(dicts##SUF(h, names, sz, vals, cnt)); } \
	static int dict##SUF(int h, char *name, int sz, CT *val, int idx)                                            \
	{ PROP(h, VTY); if (!n->dict) return PH_DICT_NOT_DEFINED; if (idx < 0 || idx >= n->dict->n) return PH_VAL_ID_OUT_OF_BOUNDS; \
	  if (name) return outs(name, sz, n->dict->e[idx].name, PH_BUFFER_TOO_SMALL);                               \
	  if (val) { *val = (CT)n->dict->e[idx].FIELD; } return 0; }                                                     \
	API int OBJ_Get##SUF##DictEntry(int h, char *name, int sz, CT *val, int idx) { LOCKED(dict##SUF(h, name, sz, val, idx)); }
TYPED(I, int, VT_INT, i)
TYPED(I64, int64_t, VT_I64, i)
TYPED(F, double, VT_FLOAT, f)

static int getp(int h, void **out, int idx) { PROP(h, VT_PTR); Val v; int e = getv(n, idx, &v); if (!e) *out = v.p; return e; }
API int OBJ_GetP(int h, void **out, int idx) { LOCKED(getp(h, out, idx)); }
static int setp(int h, void *p, int idx) { PROP(h, VT_PTR); Val v; v.p = p; return setchk(n, idx, v); }
API int OBJ_SetP(int h, void *p, int idx) { LOCKED(setp(h, p, idx)); }

static int sets(int h, const char *s, int idx)
{
	PROP(h, 0);
	Val v;
	if (!s) s = "";
	int e = parseval(n, s, &v);
	return e ? e : setchk(n, idx, v);
}
API int OBJ_SetS(int h, const char *s, int idx) { LOCKED(sets(h, s, idx)); }
static char *fmtidx(Node *n, int idx, const char *f, int *err)
{
	Val v;
	*err = getv(n, idx, &v);
	return *err ? NULL : fmtval(n, v, f, err);
}
static int gets(int h, char *buf, int sz, const char *f, int idx)
{
	PROP(h, 0);
	int e;
	char *s = fmtidx(n, idx, f, &e);
	if (!s) return e;
	e = outs(buf, sz, s, PH_BUFFER_TOO_SMALL);
	free(s);
	return e;
}
API int OBJ_GetS(int h, char *buf, int sz, int idx) { LOCKED(gets(h, buf, sz, "", idx)); }
API int OBJ_GetSFormatted(int h, char *buf, int sz, const char *f, int idx) { LOCKED(gets(h, buf, sz, f, idx)); }
static int outex(char *buf, int *sz, char *s)
{
	int need = (int)strlen(s) + 1, e = 0;
	if (buf) e = outs(buf, *sz, s, PH_BUFFER_TOO_SMALL);
	*sz = need;
	free(s);
	return e;
}
static int getsex(int h, char *buf, int *sz, const char *f, int idx)
{
	PROP(h, 0);
	int e;
	char *s = fmtidx(n, idx, f, &e);
	return s ? outex(buf, sz, s) : e;
}
API int OBJ_GetSFormattedEx(int h, char *buf, int *sz, const char *f, int idx) { LOCKED(getsex(h, buf, sz, f, idx)); }
static char *joinvals(Node *n, const char *f, const char *delim, int start, int end, int *err)
{
	size_t len = 0;
	char *r = calloc(1, 1);
	*err = 0;
	if (start < 0) { *err = PH_VAL_ID_OUT_OF_BOUNDS; free(r); return NULL; }
	if (!delim || !*delim) delim = " ";
	for (int i = start; i <= end && i < n->nval; i++) {
		char *s = fmtval(n, n->v[i], f, err);
		if (!s) { free(r); return NULL; }
		r = realloc(r, len + strlen(s) + strlen(delim) + 1);
		len += sprintf(r + len, "%s%s", i > start ? delim : "", s);
		free(s);
	}
	return r;
}
static int getsa(int h, char *buf, int sz, const char *f, const char *delim, int start, int end)
{
	PROP(h, 0);
	int e;
	char *s = joinvals(n, f, delim, start, end, &e);
	if (!s) return e;
	e = outs(buf, sz, s, PH_BUFFER_TOO_SMALL);
	free(s);
	return e;
}
API int OBJ_GetSArrayFormatted(int h, char *buf, int sz, const char *f, const char *d, int start, int end, int mode) { (void)mode; LOCKED(getsa(h, buf, sz, f, d, start, end)); }
static int getsaex(int h, char *buf, int *sz, const char *f, const char *delim, int start, int end)
{
	PROP(h, 0);
	int e;
	char *s = joinvals(n, f, delim, start, end, &e);
	return s ? outex(buf, sz, s) : e;
}
API int OBJ_GetSArrayFormattedEx(int h, char *buf, int *sz, const char *f, const char *d, int start, int end, int mode) { (void)mode; LOCKED(getsaex(h, buf, sz, f, d, start, end)); }
static int binsize(int h, int *sz, int idx) { PROP(h, VT_STR); if (idx < 0 || idx >= n->nval) return PH_VAL_ID_OUT_OF_BOUNDS; *sz = n->v[idx].s.n; return 0; }
API int OBJ_GetBinaryBufferSize(int h, int *sz, int idx) { LOCKED(binsize(h, sz, idx)); }
static int getbin(int h, char *buf, int sz, int idx)
{
	PROP(h, VT_STR);
	if (idx < 0 || idx >= n->nval) return PH_VAL_ID_OUT_OF_BOUNDS;
	if (sz < n->v[idx].s.n) return PH_BUFFER_TOO_SMALL;
	memcpy(buf, n->v[idx].s.s, n->v[idx].s.n);
	if (sz > n->v[idx].s.n) buf[n->v[idx].s.n] = 0;
	return 0;
}
API int OBJ_GetBinary(int h, char *buf, int sz, int idx) { LOCKED(getbin(h, buf, sz, idx)); }
static int setbin(int h, const char *buf, int sz, int idx) { PROP(h, VT_STR); Val v; v.s.s = (char *)buf; v.s.n = sz < 0 ? 0 : sz; return setchk(n, idx, v); }
API int OBJ_SetBinary(int h, const char *buf, int sz, int idx) { LOCKED(setbin(h, buf, sz, idx)); }

static int getparams(int h, char *buf, int sz)
{
	NODE(h);
	if (n->type != CT_METH) return PH_NOT_A_METHOD;
	const char *sig = strchr(n->name, '@');
	return outs(buf, sz, sig ? sig + 1 : "", PH_BUFFER_TOO_SMALL);
}
API int OBJ_GetSParamList(int h, char *buf, int sz) { LOCKED(getparams(h, buf, sz)); }
static int method(Node *n, char **argv, int argc);
static int execute(int h, const char *params, const char *delims, int *res)
{
	NODE(h);
	if (n->type != CT_METH) return PH_NOT_A_METHOD;
	const char *sig = strchr(n->name, '@');
	char *buf = strdup(params ? params : ""), *argv[32], *save = NULL;
	int argc = 0;
	for (char *t = strtok_r(buf, delims && *delims ? delims : " ", &save); t && argc < 32; t = strtok_r(NULL, delims && *delims ? delims : " ", &save)) argv[argc++] = t;
	int want = sig && strlen(sig) > 2 ? (int)strlen(sig) - 2 : 0, r = PH_WRONG_PARAM_COUNT;
	if (argc == want) { r = method(n, argv, argc); if (res) *res = r; r = 0; }
	free(buf);
	return r;
}
API int OBJ_Execute(int h, const char *params, const char *delims, int *res) { LOCKED(execute(h, params, delims, res)); }

/* ------------------------------------------------------------------ simulation helpers */
static const char *setdir(void)
{
	static char dir[512];
	const char *e = getenv("MVDM_SETTINGS_DIR");
	if (e && *e) snprintf(dir, sizeof dir, "%s", e);
	else snprintf(dir, sizeof dir, "/tmp/mvDeviceManager-%d", (int)getuid());
	return dir;
}
/* file for a name: a path when it holds '/' or the file flag is set, else <dir>/<scope>/<name><ext> */
static void filename(char *out, size_t sz, const char *name, unsigned flags, int scope, const char *ext)
{
	if ((flags & 0x1000) || strchr(name, '/')) { snprintf(out, sz, "%s", name); return; }
	snprintf(out, sz, "%s", setdir()); mkdir(out, 0777);
	snprintf(out, sz, "%s/%s", setdir(), scope ? "user" : "global"); mkdir(out, 0777);
	snprintf(out, sz, "%s/%s/%s%s", setdir(), scope ? "user" : "global", name, ext);
}
static void esc(FILE *f, const char *s, int n)
{
	for (int i = 0; i < n; i++) {
		if (s[i] == '\\') fputs("\\\\", f);
		else if (s[i] == '\n') fputs("\\n", f);
		else if (s[i] == '\t') fputs("\\t", f);
		else fputc(s[i], f);
	}
}
static void unesc(char *s)
{
	char *w = s;
	for (; *s; s++) {
		if (*s == '\\' && s[1]) { s++; *w++ = *s == 'n' ? '\n' : *s == 't' ? '\t' : *s; }
		else *w++ = *s;
	}
	*w = 0;
}
/* writes every writable value below n as "path=count<TAB>v0<TAB>v1..." */
static void savelist(FILE *f, Node *n, const char *prefix)
{
	for (int i = 0; i < n->nkid; i++) {
		Node *k = n->kid[i];
		char p[1024];
		if (!k) continue;
		snprintf(p, sizeof p, "%s%s%s", prefix, *prefix ? "/" : "", k->name);
		if (ISLIST(k)) savelist(f, k, p);
		else if (ISPROP(k) && (k->flags & F_W) && VT(k) != VT_PTR) {
			fprintf(f, "%s=%d", p, k->nval);
			for (int j = 0; j < k->nval; j++) {
				fputc('\t', f);
				if (VT(k) == VT_STR) esc(f, k->v[j].s.s, k->v[j].s.n);
				else if (VT(k) == VT_FLOAT) fprintf(f, "%.17g", k->v[j].f);
				else fprintf(f, "%lld", (long long)k->v[j].i);
			}
			fputc('\n', f);
		}
	}
}
static int savefile(const char *file, Node *n)
{
	FILE *f = fopen(file, "w");
	if (!f) return DMR_FILE_ACCESS_ERROR;
	savelist(f, n, "");
	fclose(f);
	return 0;
}
static Node *newsetting(Dev *d, const char *name, const char *parent);
/* applies a saved file below n; settings named in it that do not exist are created first */
static int loadfile(const char *file, Node *n, Dev *d)
{
	FILE *f = fopen(file, "r");
	char *line = NULL;
	size_t cap = 0;
	if (!f) return DMR_FILE_NOT_FOUND;
	while (getline(&line, &cap, f) > 0) {
		line[strcspn(line, "\n")] = 0;
		char *eq = strchr(line, '='), *save = NULL;
		if (!eq) continue;
		*eq = 0;
		Node *p = path(n, line);
		if (!p && d && n == drvlist(d, "Setting")) {
			char first[256];
			snprintf(first, sizeof first, "%.*s", (int)strcspn(line, "/"), line);
			if (!kidn(n, first)) newsetting(d, first, "Base");
			p = path(n, line);
		}
		char *tok = strtok_r(eq + 1, "\t", &save);
		if (!p || !ISPROP(p) || !tok) continue;
		int cnt = atoi(tok);
		if (!(p->flags & F_FIX) && cnt <= p->maxval) setcount(p, cnt);
		for (int j = 0; j < cnt; j++) {
			Val v;
			char empty[1] = "";
			tok = strtok_r(NULL, "\t", &save);
			if (!tok) tok = empty;
			if (VT(p) == VT_STR) { unesc(tok); v.s.s = tok; v.s.n = (int)strlen(tok); }
			else if (parseraw(VT(p), tok, &v)) continue;
			setchk(p, j, v);
		}
	}
	free(line);
	fclose(f);
	return 0;
}

/* dictionaries that follow the tree: request-control "Setting" and frame-grabber "Camera/Type" */
static void setdict(Node *n, Node *from)
{
	if (!n) return;
	Dict *d = calloc(1, sizeof *d);
	d->e = calloc(from->nkid ? from->nkid : 1, sizeof(DictEntry));
	for (int i = 0; i < from->nkid; i++)
		if (from->kid[i]) { d->e[d->n].name = strdup(from->kid[i]->name); d->e[d->n].i = i; d->e[d->n++].f = i; }
	if (n->owndict) dictfree(n->dict);
	n->dict = d; n->owndict = 1; n->chgattr++; n->chg++;
	if (n->nval && !kidi(from, (int)n->v[0].i)) { n->v[0].i = 0; n->chg++; }
}
static void refreshdicts(Dev *d)
{
	Node *set = drvlist(d, "Setting"), *irc = drvlist(d, "ImageRequestControl"), *cds = drvlist(d, "CameraDescriptions");
	for (int i = 0; irc && i < irc->nkid; i++) if (irc->kid[i]) setdict(kidn(irc->kid[i], "Setting"), set);
	for (int i = 0; cds && set && i < set->nkid; i++) if (set->kid[i]) setdict(path(set->kid[i], "Camera/Type"), cds);
}
static Node *newsetting(Dev *d, const char *name, const char *parent)
{
	Node *set = drvlist(d, "Setting"), *p = kidn(set, parent && *parent ? parent : "Base");
	if (!p || !name || !*name || kidn(set, name)) return NULL;
	Node *n = clonenode(p, set, name);
	refreshdicts(d);
	return n;
}

static void raise_event(Dev *d, unsigned type)
{
	static const char *names[] = { "PnPArrival", "PnPRemoval", "FrameStart", "HistogramReady" };
	for (int b = 0; b < 4; b++) {
		if (!(type & (1u << b)) || !d->drv) continue;
		Node *res = kidn(drvlist(d, "EventSubSystemResults"), names[b]), *set = kidn(drvlist(d, "EventSubSystem"), names[b]);
		if (!res || !set) continue;
		sI(res, "Count", gI(res, "Count") + 1);
		sI(res, "Timestamp_us", (int64_t)((now() - d->t0) * 1e6));
		if (gI(set, "Mode") == 1) { d->evpend |= 1u << b; pthread_cond_broadcast(&cnd); }
	}
}
/* digital inputs are wired back to the outputs: input i reads output i */
static unsigned updateinputs(Dev *d)
{
	Node *io = drvlist(d, "IOSubSystem"), *in = kidn(io, "DigitalInputs"), *out = kidn(io, "DigitalOutputs");
	unsigned reg = 0;
	if (!in || !out) return 0;
	if (ISPROP(in)) {
		for (int i = 0; i < in->nval; i++) { int v = out->nval ? (int)out->v[i % out->nval].i : 0; if (in->v[i].i != v) sIn(in, i, v); reg |= (unsigned)v << i; }
		return reg;
	}
	int o = 0, k = 0;
	for (int i = 0; i < in->nkid; i++) {
		Node *pin = in->kid[i], *src = NULL;
		if (!pin) continue;
		while (o < out->nkid && (!out->kid[o] || !ISLIST(out->kid[o]))) o++;
		if (o < out->nkid) src = out->kid[o++];
		int v = src ? (int)(gI(src, "State") ^ gI(src, "Inverter")) & 1 : 0;
		if (pin->v[0].i != v) sIn(pin, 0, v);
		reg |= (unsigned)v << k++;
	}
	return reg;
}
static void memmanager(Dev *d)
{
	Node *mm = drvlist(d, "ImageMemoryManager");
	int64_t alloc = 0, used = 0, blocks = 0;
	if (!mm) return;
	for (int i = 0; i < d->nreq; i++) {
		alloc += d->req[i].cap;
		if (gI(d->req[i].n, "State") == RS_READY) { used += d->req[i].ib.size; blocks++; }
	}
	sI(mm, "AllocatedDMAMemory_bytes", alloc); sI(mm, "UsedDMAMemory_bytes", used); sI(mm, "UsedBlocks", blocks);
}
static void rccount(Dev *d, int rc)
{
	int c = 0;
	for (int i = 0; i < d->nq; i++) c += d->req[d->queue[i]].rc == rc;
	sI(kidi(drvlist(d, "ImageRequestControl"), rc), "ImageCount", c);
}
static void dequeue(Dev *d, int nr)
{
	for (int i = 0; i < d->nq; i++)
		if (d->queue[i] == nr) {
			memmove(d->queue + i, d->queue + i + 1, (d->nq - i - 1) * sizeof(int));
			d->nq--; d->req[nr].queued = 0;
			rccount(d, d->req[nr].rc);
			return;
		}
}
static void setreqcount(Dev *d, int cnt)
{
	Node *rl = drvlist(d, "Request");
	if (!rl || cnt < 0) return;
	while (d->nreq > cnt) {
		Req *r = &d->req[--d->nreq];
		dequeue(d, d->nreq);
		delnode(r->n); free(r->buf);
	}
	if (cnt > d->nreq) {
		d->req = realloc(d->req, cnt * sizeof(Req));
		d->queue = realloc(d->queue, cnt * sizeof(int));
		for (; d->nreq < cnt; d->nreq++) {
			char name[32];
			Req *r = &d->req[d->nreq];
			memset(r, 0, sizeof *r);
			snprintf(name, sizeof name, "Entry %d", d->nreq);
			r->n = mk(rl, CT_LIST, name);
			r->n->dev = d;
			instblock("request", r->n, d);
		}
	}
	memmanager(d);
}
static void setsteps(Node *prog, int cnt)
{
	Node *steps = kidn(prog, "RTCtrProgram");
	if (!steps) return;
	while (steps->cnt > cnt) delnode(steps->kid[steps->nkid - 1]);
	while (steps->cnt < cnt) {
		char name[32];
		snprintf(name, sizeof name, "Step %d", steps->cnt);
		Node *s = mk(steps, CT_LIST, name);
		instblock("rtstep", s, prog->dev);
		sI(s, "Address", steps->cnt - 1);
	}
}
static void hook_post(Node *n)
{
	if (!n->nval) return;
	if (n->hook == H_REQCOUNT && n->dev && n->dev->drv && n->parent == drvlist(n->dev, "System")) setreqcount(n->dev, (int)n->v[0].i);
	if (n->hook == H_PROGSIZE) setsteps(n->parent, (int)n->v[0].i);
	if (n->hook == H_RTMODE) sS(n->parent, "ProgramState", n->v[0].i == 0 ? "stopped" : "running");
}
static int method(Node *n, char **argv, int argc)
{
	(void)argv; (void)argc;
	Dev *d = n->dev;
	switch (n->hook) {
	case M_RESETSTATS:
		for (int i = 0; i < n->parent->nkid; i++) {
			Node *k = n->parent->kid[i];
			if (k && ISPROP(k)) sIn(k, 0, 0);
		}
		if (d) d->tfirst = 0;
		return 0;
	case M_TRIGSW:
		if (gI(n->parent, "TriggerMode") != 1) return DMR_EXECUTION_PROHIBITED;
		if (d) raise_event(d, 4);
		return 0;
	case M_MOTOR: {
		char reply[1024];
		snprintf(reply, sizeof reply, "ACK %s", gS(n->parent, "MotorFocusSendBuffer"));
		sS(n->parent, "MotorFocusReceiveBuffer", reply);
		return 0;
	}
	}
	return 0;
}

/* ------------------------------------------------------------------ images */
typedef struct { const char *desc; int off, pp, lp, xs, nb, comp; } Chan;
/* lays out an image of format pf; returns channel count (0: unknown format) */
static int layout(int pf, int w, int h, int colour, Chan *c, int *bpp, int *size, int *bits, int *space)
{
	int n = 0, wh = w * h, hw = (w + 1) / 2;
#define CH(D, O, PP, LP, XS, NB, C) c[n++] = (Chan){ D, O, PP, LP, XS, NB, C }
	*bits = 8; *space = 1; /* 0 mono, 1 RGB, 2 YUV */
	switch (pf) {
	case 0: case 1: case 2: case 6: case 7: case 8: case 11:
		*bpp = pf == 0 || pf == 1 ? 1 : pf == 11 ? 4 : 2;
		*bits = pf == 2 ? 16 : pf == 6 ? 10 : pf == 7 ? 12 : pf == 8 ? 14 : pf == 11 ? 32 : 8;
		*space = pf == 0 && colour ? 3 : 0;
		CH(pf == 0 ? "Raw" : "Mono", 0, *bpp, w * *bpp, 0, *bpp, 0);
		break;
	case 3: *bpp = 4; CH("R", 2, 4, 4 * w, 0, 1, 0); CH("G", 1, 4, 4 * w, 0, 1, 1); CH("B", 0, 4, 4 * w, 0, 1, 2); break;
	case 9: *bpp = 3; CH("R", 2, 3, 3 * w, 0, 1, 0); CH("G", 1, 3, 3 * w, 0, 1, 1); CH("B", 0, 3, 3 * w, 0, 1, 2); break;
	case 22: *bpp = 3; CH("R", 0, 3, 3 * w, 0, 1, 0); CH("G", 1, 3, 3 * w, 0, 1, 1); CH("B", 2, 3, 3 * w, 0, 1, 2); break;
	case 5: *bpp = 3; CH("R", 0, 1, w, 0, 1, 0); CH("G", wh, 1, w, 0, 1, 1); CH("B", 2 * wh, 1, w, 0, 1, 2); break;
	case 10: *bpp = 3; *space = 2; CH("Y", 0, 1, w, 0, 1, 0); CH("U", wh, 1, w, 0, 1, 1); CH("V", 2 * wh, 1, w, 0, 1, 2); break;
	case 13: case 14: case 15: case 16:
		*bpp = 6; *bits = 10 + 2 * (pf - 13);
		CH("R", 4, 6, 6 * w, 0, 2, 0); CH("G", 2, 6, 6 * w, 0, 2, 1); CH("B", 0, 6, 6 * w, 0, 2, 2); break;
	case 4: *bpp = 2; *space = 2; CH("Y", 0, 2, 4 * hw, 0, 1, 0); CH("U", 1, 4, 4 * hw, 1, 1, 1); CH("V", 3, 4, 4 * hw, 1, 1, 2); break;
	case 17: *bpp = 2; *space = 2; CH("Y", 1, 2, 4 * hw, 0, 1, 0); CH("U", 0, 4, 4 * hw, 1, 1, 1); CH("V", 2, 4, 4 * hw, 1, 1, 2); break;
	case 20: *bpp = 4; *space = 2; *bits = 10; CH("Y", 0, 4, 8 * hw, 0, 2, 0); CH("U", 2, 8, 8 * hw, 1, 2, 1); CH("V", 6, 8, 8 * hw, 1, 2, 2); break;
	case 21: *bpp = 4; *space = 2; *bits = 10; CH("Y", 2, 4, 8 * hw, 0, 2, 0); CH("U", 0, 8, 8 * hw, 1, 2, 1); CH("V", 4, 8, 8 * hw, 1, 2, 2); break;
	case 12: *bpp = 2; *space = 2; CH("Y", 0, 1, w, 0, 1, 0); CH("U", wh, 1, hw, 1, 1, 1); CH("V", wh + hw * h, 1, hw, 1, 1, 2); break;
	case 24: *bpp = 3; *space = 2; CH("Y", 1, 3, 3 * w, 0, 1, 0); CH("U", 0, 3, 3 * w, 0, 1, 1); CH("V", 2, 3, 3 * w, 0, 1, 2); break;
	case 26: *bpp = 3; *space = 2; CH("Y", 0, 3, 3 * w, 0, 1, 0); CH("U", 1, 3, 3 * w, 0, 1, 1); CH("V", 2, 3, 3 * w, 0, 1, 2); break;
	case 25: *bpp = 6; *space = 2; *bits = 10; CH("Y", 2, 6, 6 * w, 0, 2, 0); CH("U", 0, 6, 6 * w, 0, 2, 1); CH("V", 4, 6, 6 * w, 0, 2, 2); break;
	case 27: *bpp = 6; *space = 2; *bits = 10; CH("Y", 0, 6, 6 * w, 0, 2, 0); CH("U", 2, 6, 6 * w, 0, 2, 1); CH("V", 4, 6, 6 * w, 0, 2, 2); break;
	case 18: *bpp = 2; *bits = 12; *space = 0; CH("Mono", 0, 2, (w * 3 + 1) / 2, 0, 0, 0); break; /* two pixels in three bytes */
	case 23: *bpp = 4; *bits = 10; CH("R", 0, 4, 4 * w, 0, 0, 0); CH("G", 0, 4, 4 * w, 0, 0, 1); CH("B", 0, 4, 4 * w, 0, 0, 2); break; /* 10 bit each in one word */
	default: return 0;
	}
	int end = 0;
	for (int i = 0; i < n; i++) {
		int e = (c[i].off < c[i].lp ? 0 : c[i].off) + c[i].lp * h; /* packed channels start inside the first line */
		if (e > end) end = e;
	}
	*size = end;
	return n;
}
static void put(uint8_t *p, int nb, unsigned v) { for (int i = 0; i < nb; i++) p[i] = (uint8_t)(v >> (8 * i)); }
/* the test pattern: a ramp that moves with the frame number */
static double render(uint8_t *data, int pf, int w, int h, int colour, int ox, int oy, int frame, int mirror)
{
	Chan c[4];
	int bpp, size, bits, space, nc = layout(pf, w, h, colour, c, &bpp, &size, &bits, &space);
	double sum = 0;
	for (int y = 0; y < h; y++)
		for (int x = 0; x < w; x++) {
			int sx = ox + ((mirror & 2) ? w - 1 - x : x), sy = oy + ((mirror & 1) ? h - 1 - y : y);
			unsigned r = (sx + 3 * frame) & 255, g = (sy + 2 * frame) & 255, b = (sx + sy + frame) & 255;
			unsigned gray = (sx + sy + 4 * frame) & 255, comp[3];
			if (space == 0) { comp[0] = gray; sum += gray; }
			else if (space == 3) { comp[0] = (sy & 1) ? ((sx & 1) ? b : g) : ((sx & 1) ? g : r); sum += comp[0]; }
			else if (space == 1) { comp[0] = r; comp[1] = g; comp[2] = b; sum += (r + 2 * g + b) / 4.0; }
			else {
				int Y = (77 * r + 150 * g + 29 * b) >> 8;
				comp[0] = Y; comp[1] = ((-43 * (int)r - 85 * (int)g + 128 * (int)b) >> 8) + 128; comp[2] = ((128 * (int)r - 107 * (int)g - 21 * (int)b) >> 8) + 128;
				sum += Y;
			}
			if (pf == 18) {
				uint8_t *p = data + y * c[0].lp + (x / 2) * 3;
				unsigned v = comp[0] << 4;
				if (x & 1) { p[2] = (uint8_t)(v >> 4); p[1] = (uint8_t)((p[1] & 0x0F) | ((v & 0xF) << 4)); }
				else { p[0] = (uint8_t)(v >> 4); p[1] = (uint8_t)((p[1] & 0xF0) | (v & 0xF)); }
				continue;
			}
			if (pf == 23) { put(data + y * c[0].lp + x * 4, 4, (comp[2] << 2) | (comp[1] << 12) | (comp[0] << 22)); continue; }
			for (int i = 0; i < nc; i++) {
				if (c[i].xs && (x & 1)) continue;
				unsigned v = bits >= 8 ? comp[c[i].comp] << (bits - 8) : comp[c[i].comp];
				put(data + c[i].off + y * c[i].lp + (x >> c[i].xs) * c[i].pp, c[i].nb, v);
			}
		}
	return w && h ? sum / ((double)w * h) : 0;
}
static int destformat(Dev *d, Node *s)
{
	static const int map[] = { -1, -1, 1, 3, 4, 5, 6, 7, 8, 2, 9, -1, -1, 12, 13, 14, 15, 16, 17, 18, 20, 21, 22, 23, 24, 25, 26, 27 };
	int idpf = (int)gI(s, "ImageDestination/PixelFormat"), cpf = (int)gI(s, "Camera/PixelFormat");
	if (idpf == 0) return d->colour ? 3 : 1;
	if (idpf == 1) return cpf >= 0 ? cpf : d->colour ? 0 : 1;
	return idpf > 0 && idpf < 28 ? map[idpf] : 1;
}
/* fills request nr from the setting of request control rc */
static int capture(Dev *d, int rcnr, int *used)
{
	Node *irc = drvlist(d, "ImageRequestControl"), *rc = kidi(irc, rcnr), *set = drvlist(d, "Setting");
	if (!rc) return DMR_INVALID_PARAMETER;
	int nr = (int)gI(rc, "RequestToUse");
	if (nr >= 0 && nr < d->nreq) { if (gI(d->req[nr].n, "State") != RS_IDLE) return DEV_REQUEST_ALREADY_IN_USE; }
	else for (nr = 0; nr < d->nreq && gI(d->req[nr].n, "State") != RS_IDLE; nr++);
	if (nr >= d->nreq) return DEV_NO_FREE_REQUEST_AVAILABLE;
	Req *r = &d->req[nr];
	Node *s = kidi(set, (int)gI(rc, "Setting"));
	if (!s) s = kidn(set, "Base");
	int trial = gI(rc, "Mode") == 3, pf = destformat(d, s);
	int x = (int)gI(s, "Camera/Aoi/X"), y = (int)gI(s, "Camera/Aoi/Y"), w = (int)gI(s, "Camera/Aoi/W"), h = (int)gI(s, "Camera/Aoi/H");
	Node *cdesc = NULL;
	if (d->code == FAM_FG) {
		cdesc = kidi(drvlist(d, "CameraDescriptions"), (int)gI(s, "Camera/Type"));
		if (cdesc && gI(s, "Camera/AoiMode") == 0) {
			x = (int)gI(cdesc, "ActiveVideoAoi/X"); y = (int)gI(cdesc, "ActiveVideoAoi/Y");
			w = (int)gI(cdesc, "ActiveVideoAoi/W"); h = (int)gI(cdesc, "ActiveVideoAoi/H");
		}
	}
	if (gI(s, "ImageDestination/ScalerMode") == 1) { w = (int)gI(s, "ImageDestination/ImageWidth"); h = (int)gI(s, "ImageDestination/ImageHeight"); }
	Chan c[4];
	int bpp, size, bits, space, nc = layout(pf, w, h, d->colour, c, &bpp, &size, &bits, &space);
	if (!nc) return DMR_INVALID_PARAMETER;
	Node *img = kidn(r->n, "Image"), *info = kidn(r->n, "Info");
	unsigned result = 0;
	uint8_t *data;
	if (gI(img, "MemoryMode") == 1) {
		Node *pd = kidn(img, "Data");
		data = pd->v[0].p;
		if (!data || gI(img, "Size") < size) result = 0x80000002u;
	} else {
		if ((size_t)size > r->cap) { free(r->buf); r->buf = calloc(1, size ? size : 1); r->cap = size; }
		data = r->buf;
		sV(path(img, "Data"), 0, (Val){ .p = data });
		sI(img, "Size", size);
	}
	double t = now(), avg = 0;
	if (!trial) d->frame++;
	if (!result) avg = render(data, pf, w, h, d->colour, x, y, d->frame, (int)gI(s, "ImageProcessing/Mirror/MirrorModeGlobal"));
	int64_t ts = (int64_t)((t - d->t0) * 1e6);
	unsigned io = updateinputs(d);
	/* image */
	sI(img, "PixelFormat", pf); sI(img, "ChannelCount", nc); sI(img, "BytesPerPixel", bpp);
	sI(img, "Width", w); sI(img, "Height", h); sI(img, "OffsetX", x); sI(img, "OffsetY", y); sI(img, "FooterSize", 0);
	sI(img, "BayerMosaicParity", space == 3 ? 1 : -1);
	const char *arr[] = { "ChannelDesc", "ChannelOffset", "ChannelBitDepth", "LinePitch", "PixelPitch" };
	for (int a = 0; a < 5; a++) setcount(path(img, arr[a]), nc);
	r->ib = (ImageBufferC){ bpp, h, w, pf, size, data, nc, r->ch };
	for (int i = 0; i < nc; i++) {
		sSn(path(img, "ChannelDesc"), i, c[i].desc);
		sIn(path(img, "ChannelOffset"), i, c[i].off); sIn(path(img, "ChannelBitDepth"), i, bits);
		sIn(path(img, "LinePitch"), i, c[i].lp); sIn(path(img, "PixelPitch"), i, c[i].pp);
		r->ch[i].channelOffset = c[i].off; r->ch[i].linePitch = c[i].lp; r->ch[i].pixelPitch = c[i].pp;
		snprintf(r->ch[i].desc, sizeof r->ch[i].desc, "%s", c[i].desc);
	}
	/* info */
	int expose = (int)gI(s, "Camera/Expose_us");
	double gain = gF(s, "Camera/Gain_dB"), dt = now() - t;
	int out = cdesc ? (int)gI(cdesc, "VideoOutput") : -1;
	sI(info, "FrameID", d->frame); sI(info, "FrameNr", d->frame); sI(info, "ExposeStart_us", ts); sI(info, "ExposeTime_us", expose);
	sI(info, "TransferDelay_us", (int64_t)(dt * 1e6)); sF(info, "Gain_dB", gain); sI(info, "TimeStamp_us", ts);
	sF(info, "ImageAverage", avg); sI(info, "VideoChannel", 0); sI(info, "CameraOutputUsed", out); sI(info, "LineCounter", h);
	sF(info, "MissingData_pc", 0); sI(info, "IOStatesAtExposureStart", io); sI(info, "IOStatesAtExposureEnd", io);
	Node *chunk = kidn(info, "ChunkData");
	if (chunk) {
		sI(chunk, "ChunkOffsetX", x); sI(chunk, "ChunkOffsetY", y); sI(chunk, "ChunkWidth", w); sI(chunk, "ChunkHeight", h);
		sI(chunk, "ChunkPixelFormat", pf); sI(chunk, "ChunkDynamicRangeMin", 0);
		sI(chunk, "ChunkDynamicRangeMax", bits >= 32 ? 0xFFFFFFFFll : (1ll << bits) - 1); sI(chunk, "ChunkTimestamp", ts);
		sI(chunk, "ChunkLineStatusAll", io); sI(chunk, "Counter/ChunkCounter", d->frame); sF(chunk, "Timer/ChunkTimer", t - d->t0);
	}
	r->info = (RequestInfoC){ (int)d->frame, (int)d->frame, (int)ts, expose, (int)(dt * 1e6), gain, (int)ts, avg, 0, out, h, 0 };
	sI(r->n, "Result", (int32_t)result); sI(r->n, "State", RS_READY);
	r->rc = rcnr; r->queued = 1;
	d->queue[d->nq++] = nr;
	rccount(d, rcnr);
	if (!trial) {
		Node *st = drvlist(d, "Statistics");
		int64_t frames = gI(st, "FrameCount") + 1;
		if (!d->tfirst) d->tfirst = t;
		sI(st, "FrameCount", frames); sF(st, "CaptureTime_s", dt); sF(st, "ImageProcTime_s", dt); sF(st, "QueueTime_s", 0);
		if (result) sI(st, "ErrorCount", gI(st, "ErrorCount") + 1);
		if (frames > 1 && t > d->tfirst) sF(st, "FramesPerSecond", (frames - 1) / (t - d->tfirst));
		raise_event(d, 4 | 8);
	}
	memmanager(d);
	if (used) *used = nr;
	pthread_cond_broadcast(&cnd);
	return 0;
}

/* ------------------------------------------------------------------ DMR_* entry points */
static void addDevice(const char *fam, const char *ser, const char *prod)
{
	if (ndev >= 256) return;
	Dev *d = calloc(1, sizeof *d);
	snprintf(d->fam, sizeof d->fam, "%s", fam); snprintf(d->ser, sizeof d->ser, "%s", ser); snprintf(d->prod, sizeof d->prod, "%s", prod);
	d->code = !strcmp(fam, "mvBlueFOX") ? FAM_BF : !strcmp(fam, "mvBlueCOUGAR") ? FAM_BC : !strcmp(fam, "mvVirtualDevice") ? FAM_VD : FAM_FG;
	d->colour = *prod && prod[strlen(prod) - 1] == 'C';
	d->present = 1;
	d->list = mk(root, CT_LIST, ser);
	d->list->dev = d; d->list->noup = 1;
	instblock("device", d->list, d);
	sS(d->list, "Serial", ser); sS(d->list, "Product", prod); sS(d->list, "Family", fam);
	sI(d->list, "DeviceClass", d->code == FAM_FG ? 3 : 1); sI(d->list, "State", 1);
	devs[ndev++] = d;
}
/* MVDM_DEVICES="family:serial:product;..." names the simulated devices */
static void readDevices(int update)
{
	const char *e = getenv("MVDM_DEVICES");
	char *buf = strdup(e && *e ? e : "mvBlueFOX:BF000001:mvBlueFOX-202C;mvBlueCOUGAR:GX000002:mvBlueCOUGAR-X104G;"
	                                  "mvVirtualDevice:VD000003:VirtualDevice;mvHYPERION:HY000004:mvHYPERION-CLe"), *save = NULL;
	for (int i = 0; update && i < ndev; i++) devs[i]->present = 0;
	for (char *item = strtok_r(buf, ";", &save); item; item = strtok_r(NULL, ";", &save)) {
		char *f = item, *s = strchr(f, ':'), *p;
		if (!s) continue;
		*s++ = 0;
		p = strchr(s, ':');
		if (p) *p++ = 0;
		int i;
		for (i = 0; i < ndev && strcmp(devs[i]->ser, s); i++);
		if (i < ndev) devs[i]->present = 1;
		else { addDevice(f, s, p ? p : f); devs[ndev - 1]->present = 1; }
	}
	free(buf);
	for (int i = 0; update && i < ndev; i++) {
		Dev *d = devs[i];
		if (gI(d->list, "State") != d->present) {
			sI(d->list, "State", d->present); root->chg++;
			if (d->drv) { sI(drvlist(d, "Info"), "State", d->present); raise_event(d, d->present ? 1 : 2); }
		}
	}
}
static int init(int *h)
{
	if (!blocks) parsetree();
	if (!root) { root = mk(NULL, CT_LIST, "Devices"); readDevices(0); }
	refcnt++;
	if (h) *h = root->h;
	return 0;
}
API int DMR_Init(int *h) { LOCKED(init(h)); }
static void closedev(Dev *d);
static int closeall(void)
{
	if (!root) return DMR_NOT_INITIALIZED;
	if (--refcnt > 0) return 0;
	for (int i = 0; i < ndev; i++) {
		Dev *d = devs[i];
		closedev(d);
		for (int k = 0; k < d->nreq; k++) free(d->req[k].buf);
		free(d->req); free(d->queue);
		if (d->kept) delnode(d->kept);
		free(d);
	}
	ndev = 0;
	delnode(root); root = NULL;
	return 0;
}
API int DMR_Close(void) { LOCKED(closeall()); }
static int devcount(int *n) { if (!root) return DMR_NOT_INITIALIZED; *n = ndev; return 0; }
API int DMR_GetDeviceCount(int *n) { LOCKED(devcount(n)); }
static int update(int a, int b) { (void)a; (void)b; if (!root) return DMR_NOT_INITIALIZED; readDevices(1); return 0; }
API int DMR_UpdateDeviceList(int a, int b) { LOCKED(update(a, b)); }
static int wildmatch(const char *pat, const char *s, char wc)
{
	for (; *pat; pat++, s++) {
		if (*pat == wc) return 1;
		if (*pat != *s) return 0;
	}
	return *s == 0;
}
static int getdevice(int *h, int mode, const char *search, int nr, char wc)
{
	if (!root) return DMR_NOT_INITIALIZED;
	int m = mode & 0x7FFF, k = 0;
	for (int i = 0; i < ndev; i++) {
		Dev *d = devs[i];
		const char *f = m == 1 ? d->ser : m == 2 ? d->fam : m == 3 ? d->prod : NULL;
		if (!f || !wildmatch(search ? search : "", f, wc)) continue;
		if ((mode & 0x8000) ? gI(d->list, "DeviceID") == nr : k++ == nr) { *h = d->list->h; return 0; }
	}
	*h = -1;
	return DMR_DEV_NOT_FOUND;
}
API int DMR_GetDevice(int *h, int mode, const char *search, int nr, char wc) { LOCKED(getdevice(h, mode, search, nr, wc)); }
static int opendev(int hDev, int *hDrv)
{
	Dev *d = devof(hDev, 0);
	if (!d || d->list->h != hDev) return DEV_HANDLE_INVALID;
	if (!d->drv) {
		if (!d->present) return DMR_DEV_CANNOT_OPEN;
		d->t0 = now(); d->frame = 0; d->tfirst = 0; d->evpend = 0;
		if (d->kept) { d->drv = d->kept; d->kept = NULL; } /* reopened: same handles, same values */
		else {
			d->drv = mk(NULL, CT_LIST, "Driver");
			d->drv->dev = d; d->drv->parent = d->list; d->drv->detached = 1; d->drv->indrv = 1;
			instblock("driver", d->drv, d);
			refreshdicts(d);
			setreqcount(d, (int)gI(d->drv, "System/RequestCount"));
		}
		Node *lay = kidn(d->list, "InterfaceLayout");
		if (lay) { lay->flags &= ~F_W; lay->chgattr++; lay->chg++; }
	}
	*hDrv = d->drv->h;
	return 0;
}
API int DMR_OpenDevice(int hDev, int *hDrv) { LOCKED(opendev(hDev, hDrv)); }
static void closedev(Dev *d)
{
	if (!d->drv) return;
	for (int i = 0; i < d->nreq; i++) { dequeue(d, i); sI(d->req[i].n, "State", RS_IDLE); }
	memmanager(d);
	d->kept = d->drv; d->drv = NULL;
	Node *lay = kidn(d->list, "InterfaceLayout");
	if (lay) { lay->flags |= F_W; lay->chgattr++; lay->chg++; }
	pthread_cond_broadcast(&cnd);
}
static int closedevice(int a, int b)
{
	Dev *d = devof(a, 1);
	if (!d) d = devof(b, 1);
	if (d) { closedev(d); return 0; }
	return devof(a, 0) || devof(b, 0) ? 0 : DEV_HANDLE_INVALID;
}
API int DMR_CloseDevice(int a, int b) { LOCKED(closedevice(a, b)); }
static int drvhandle(int hDev, int *hDrv)
{
	Dev *d = devof(hDev, 0);
	if (!d || d->list->h != hDev) return DEV_HANDLE_INVALID;
	if (!d->drv) { *hDrv = -1; return DMR_DRV_CANNOT_OPEN; }
	*hDrv = d->drv->h;
	return 0;
}
API int DMR_GetDriverHandle(int hDev, int *hDrv) { LOCKED(drvhandle(hDev, hDrv)); }
#define DRV(h) Dev *d = devof(h, 1); do { if (!d) return DEV_HANDLE_INVALID; } while (0)
static const char *listnames[] = { "Setting", "Request", "ImageRequestControl", "Info", "Statistics", "System", "IOSubSystem", "RTCtr",
	"CameraDescriptions", "DeviceSpecificData", "EventSubSystem", "EventSubSystemResults", "ImageMemoryManager" };
static int findlist(int hDrv, const char *name, int type, int flags, int *h)
{
	DRV(hDrv);
	Node *l = NULL;
	*h = -1;
	if (type < 0 || type > 12) return DMR_INVALID_PARAMETER;
	if (type == 7) {
		l = kidi(path(d->drv, "IOSubSystem/HardwareRealTimeController"), flags);
		if (!l) return DEV_INVALID_RTC_NUMBER;
	} else {
		Node *c = drvlist(d, listnames[type]);
		if (!c) return DMR_INVALID_PARAMETER;
		if (!name || !*name) l = c;
		else l = kidn(c, name) ? kidn(c, name) : !strcmp(name, c->name) ? c : NULL;
	}
	if (!l) return DMR_INVALID_PARAMETER;
	*h = l->h;
	return 0;
}
API int DMR_FindList(int hDrv, const char *name, int type, int flags, int *h) { LOCKED(findlist(hDrv, name, type, flags, h)); }
static int createsetting(int hDrv, const char *name, const char *parent, int *h)
{
	DRV(hDrv);
	Node *set = drvlist(d, "Setting");
	if (!kidn(set, parent && *parent ? parent : "Base")) return DMR_INVALID_PARAMETER;
	Node *n = newsetting(d, name, parent);
	if (!n) return DEV_CREATE_SETTING_FAILED;
	if (h) *h = n->h;
	return 0;
}
API int DMR_CreateSetting(int hDrv, const char *name, const char *parent, int *h) { LOCKED(createsetting(hDrv, name, parent, h)); }
static int createrc(int hDrv, const char *name, const char *parent, int *h, int *nr)
{
	DRV(hDrv);
	Node *irc = drvlist(d, "ImageRequestControl"), *p = kidn(irc, parent && *parent ? parent : "Base");
	if (!p) return DMR_INVALID_PARAMETER;
	if (!name || !*name || kidn(irc, name)) return DEV_CREATE_SETTING_FAILED;
	Node *n = clonenode(p, irc, name);
	sI(n, "ImageCount", 0);
	if (h) *h = n->h;
	if (nr) *nr = n->h & 0xFFFF;
	return 0;
}
API int DMR_CreateRequestControl(int hDrv, const char *name, const char *parent, int *h, int *nr) { LOCKED(createrc(hDrv, name, parent, h, nr)); }
static int deletelist(int hDrv, const char *name, int type)
{
	DRV(hDrv);
	if (type != 0 && type != 2) return DMR_INVALID_PARAMETER;
	Node *c = drvlist(d, listnames[type]), *l = kidn(c, name);
	if (!l) return DMR_INVALID_PARAMETER;
	if (!strcmp(name, "Base")) return DMR_EXECUTION_PROHIBITED;
	if (type == 2) for (int i = 0; i < d->nreq; i++) if (d->req[i].queued && d->req[i].rc == (l->h & 0xFFFF)) dequeue(d, i);
	delnode(l);
	refreshdicts(d);
	return 0;
}
API int DMR_DeleteList(int hDrv, const char *name, int type) { LOCKED(deletelist(hDrv, name, type)); }
static int settingio(int hDrv, const char *name, unsigned flags, int scope, int save, int what)
{
	DRV(hDrv);
	char file[1024], dname[128];
	Node *l = drvlist(d, what == 2 ? "System" : "Setting");
	if (what) { snprintf(dname, sizeof dname, "%s.%s", d->ser, what == 2 ? "system" : "default"); name = dname; }
	if (!name || !*name) return DMR_INVALID_PARAMETER;
	filename(file, sizeof file, name, flags, scope, ".mvs");
	if (save) return savefile(file, l);
	int r = loadfile(file, l, d);
	if (what == 1) {
		snprintf(dname, sizeof dname, "%s.system", d->ser);
		filename(file, sizeof file, dname, 0, scope, ".mvs");
		loadfile(file, drvlist(d, "System"), d);
		if (r == DMR_FILE_NOT_FOUND) { restore(l); r = 0; }
	}
	if (!r) sS(drvlist(d, "Info"), "LoadedSettings", name);
	return r;
}
API int DMR_LoadSetting(int hDrv, const char *name, unsigned flags, int scope) { LOCKED(settingio(hDrv, name, flags, scope, 0, 0)); }
API int DMR_SaveSetting(int hDrv, const char *name, unsigned flags, int scope) { LOCKED(settingio(hDrv, name, flags, scope, 1, 0)); }
API int DMR_LoadSettingFromDefault(int hDrv, int scope) { LOCKED(settingio(hDrv, NULL, 0, scope, 0, 1)); }
API int DMR_SaveSettingToDefault(int hDrv, int scope) { LOCKED(settingio(hDrv, NULL, 0, scope, 1, 1)); }
API int DMR_SaveSystemToDefault(int hDrv, int scope) { LOCKED(settingio(hDrv, NULL, 0, scope, 1, 2)); }

static int requestsingle(int hDrv, int rc, int *used) { DRV(hDrv); return capture(d, rc, used); }
API int DMR_ImageRequestSingle(int hDrv, int rc, int *used) { LOCKED(requestsingle(hDrv, rc, used)); }
static int waitfor(int hDrv, int timeout, int queueNr, int *nr)
{
	DRV(hDrv);
	if (queueNr != 0) return DMR_INVALID_QUEUE_SELECTION;
	struct timespec until;
	clock_gettime(CLOCK_MONOTONIC, &until);
	if (timeout > 0) { until.tv_sec += timeout / 1000; until.tv_nsec += (timeout % 1000) * 1000000L; if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; } }
	while (!d->nq) {
		if (timeout == 0) return DMR_TIMEOUT;
		int e = timeout < 0 ? pthread_cond_wait(&cnd, &mtx) : pthread_cond_timedwait(&cnd, &mtx, &until);
		if (!d->drv) return DMR_WAIT_ABANDONED;
		if (e == ETIMEDOUT && !d->nq) return DMR_TIMEOUT;
	}
	int r = d->queue[0];
	dequeue(d, r);
	if (nr) *nr = r;
	return 0;
}
API int DMR_ImageRequestWaitFor(int hDrv, int timeout, int queueNr, int *nr) { LOCKED(waitfor(hDrv, timeout, queueNr, nr)); }
static int unlock(int hDrv, int nr)
{
	DRV(hDrv);
	if (nr < 0 || nr >= d->nreq) return DEV_INVALID_REQUEST_NUMBER;
	dequeue(d, nr);
	sI(d->req[nr].n, "State", RS_IDLE);
	memmanager(d);
	return 0;
}
API int DMR_ImageRequestUnlock(int hDrv, int nr) { LOCKED(unlock(hDrv, nr)); }
static int reset(int hDrv, int rc, int mode)
{
	(void)mode;
	DRV(hDrv);
	if (!kidi(drvlist(d, "ImageRequestControl"), rc)) return DMR_INVALID_PARAMETER;
	Node *st = drvlist(d, "Statistics");
	for (int i = 0; i < d->nreq; i++)
		if (d->req[i].queued && d->req[i].rc == rc) {
			dequeue(d, i);
			sI(d->req[i].n, "Result", 3); sI(d->req[i].n, "State", RS_IDLE);
			sI(st, "AbortedRequestsCount", gI(st, "AbortedRequestsCount") + 1);
		}
	memmanager(d);
	return 0;
}
API int DMR_ImageRequestReset(int hDrv, int rc, int mode) { LOCKED(reset(hDrv, rc, mode)); }
#define REQ(h, nr) DRV(h); do { if ((nr) < 0 || (nr) >= d->nreq) return DEV_INVALID_REQUEST_NUMBER; } while (0); Req *r = &d->req[nr]
static int configure(int hDrv, int nr)
{
	REQ(hDrv, nr);
	if (gI(r->n, "State") != RS_IDLE) return DEV_REQUEST_ALREADY_IN_USE;
	return 0;
}
API int DMR_ImageRequestConfigure(int hDrv, int nr, int reserved, void *p) { (void)reserved; (void)p; LOCKED(configure(hDrv, nr)); }
static int reqbuffer(int hDrv, int nr, ImageBufferC **pp)
{
	REQ(hDrv, nr);
	if (!r->ib.data) return DEV_REQUEST_BUFFER_INVALID;
	*pp = &r->ib;
	return 0;
}
API int DMR_GetImageRequestBuffer(int hDrv, int nr, ImageBufferC **pp) { LOCKED(reqbuffer(hDrv, nr, pp)); }
static int reqinfo(int hDrv, int nr, void *out, int size, int res)
{
	REQ(hDrv, nr);
	RequestResultC rr = { (unsigned)gI(r->n, "Result"), (int)gI(r->n, "State") };
	if (size < 0) return DMR_INVALID_PARAMETER;
	if (res) memcpy(out, &rr, (size_t)size < sizeof rr ? (size_t)size : sizeof rr);
	else memcpy(out, &r->info, (size_t)size < sizeof r->info ? (size_t)size : sizeof r->info);
	return 0;
}
API int DMR_GetImageRequestInfoEx(int hDrv, int nr, void *info, int size, int a, int b) { (void)a; (void)b; LOCKED(reqinfo(hDrv, nr, info, size, 0)); }
API int DMR_GetImageRequestResultEx(int hDrv, int nr, void *res, int size, int a, int b) { (void)a; (void)b; LOCKED(reqinfo(hDrv, nr, res, size, 1)); }
static int reqparam(int hDrv, int nr, int param, char *buf, int sz)
{
	REQ(hDrv, nr);
	static const char *paths[] = { "Image/PixelFormat", "Result", "State", "Info/CameraOutputUsed" };
	if (param < 0 || param > 3) return DMR_INVALID_PARAMETER;
	int e;
	Node *p = path(r->n, paths[param]);
	char *s = p ? fmtidx(p, 0, "", &e) : NULL;
	if (!s) return DMR_INVALID_PARAMETER;
	e = outs(buf, sz, s, DMR_INPUT_BUFFER_TOO_SMALL);
	free(s);
	return e;
}
API int DMR_GetImageRequestParamS(int hDrv, int nr, int param, char *buf, int sz) { LOCKED(reqparam(hDrv, nr, param, buf, sz)); }
static int bufferdata(int h, int nr, int *bpp, int *cc, int *hh, int *w, int *size, int *pf, int *data)
{
	REQ(h, nr);
	if (!r->ib.data) return DEV_REQUEST_BUFFER_INVALID;
	*bpp = r->ib.bytesPerPixel; *cc = r->ib.channelCount; *hh = r->ib.height; *w = r->ib.width; *size = r->ib.size;
	*pf = r->ib.pixelFormat; *data = (int)(intptr_t)r->ib.data;
	return 0;
}
API int DMR_GetImageRequestBufferData(int h, int nr, int *bpp, int *cc, int *hh, int *w, int *size, int *pf, int *data) { LOCKED(bufferdata(h, nr, bpp, cc, hh, w, size, pf, data)); }
static int channeldata(int h, int nr, int ch, int *off, int *lp, int *pp, char *desc, int sz)
{
	REQ(h, nr);
	if (ch < 0 || ch >= r->ib.channelCount) return DMR_INVALID_PARAMETER;
	*off = r->ch[ch].channelOffset; *lp = r->ch[ch].linePitch; *pp = r->ch[ch].pixelPitch;
	return outs(desc, sz, r->ch[ch].desc, DMR_INPUT_BUFFER_TOO_SMALL);
}
API int DMR_GetImageRequestBufferChannelData(int h, int nr, int ch, int *off, int *lp, int *pp, char *desc, int sz) { LOCKED(channeldata(h, nr, ch, off, lp, pp, desc, sz)); }
/* copies a rectangle between the request's image and a caller's buffer, plane by plane for planar formats */
static int imagedata(int h, int nr, int x, int y, int w, int hh, uint8_t *buf, int sz, int set)
{
	REQ(h, nr);
	ImageBufferC *ib = &r->ib;
	if (!ib->data) return DEV_REQUEST_BUFFER_INVALID;
	if (x < 0 || y < 0 || w <= 0 || hh <= 0 || x + w > ib->width || y + hh > ib->height) return DMR_INVALID_PARAMETER;
	int planar = ib->channelCount > 1 && r->ch[0].pixelPitch == 1, planes = planar ? ib->channelCount : 1, need = 0;
	for (int pass = 0; pass < 2; pass++) {
		uint8_t *b = buf;
		for (int p = 0; p < planes; p++) {
			int sub = planar && r->ch[p].linePitch < ib->width ? 2 : 1, row = planar ? (w + sub - 1) / sub : w * ib->bytesPerPixel;
			if (!pass) { need += row * hh; continue; }
			for (int j = 0; j < hh; j++, b += row) {
				uint8_t *img = (uint8_t *)ib->data + (planar ? r->ch[p].channelOffset : 0) + (y + j) * r->ch[p].linePitch + (planar ? x / sub : x * ib->bytesPerPixel);
				if (set) memcpy(img, b, row); else memcpy(b, img, row);
			}
		}
		if (!pass && sz < need) return DMR_INPUT_BUFFER_TOO_SMALL;
	}
	return 0;
}
API int DMR_GetImageRequestBufferImageData(int h, int nr, int x, int y, int w, int hh, uint8_t *buf, int sz) { LOCKED(imagedata(h, nr, x, y, w, hh, buf, sz, 0)); }
API int DMR_SetImageRequestBufferImageData(int h, int nr, int x, int y, int w, int hh, uint8_t *buf, int sz) { LOCKED(imagedata(h, nr, x, y, w, hh, buf, sz, 1)); }

/* image buffers owned by the caller: header, channels, then (optionally) the pixels */
typedef struct { ImageBufferC ib; int owndata; ChannelC ch[]; } AllocIB;
static AllocIB *allocib(int channels, size_t data)
{
	AllocIB *a = calloc(1, sizeof(AllocIB) + (channels ? channels : 1) * sizeof(ChannelC));
	a->ib.channelCount = channels; a->ib.channels = a->ch;
	if (data) { a->ib.data = calloc(1, data); a->owndata = 1; }
	return a;
}
API int DMR_AllocImageBuffer(ImageBufferC **pp, int pf, int w, int h)
{
	Chan c[4];
	int bpp, size, bits, space, nc = layout(pf, w, h, 0, c, &bpp, &size, &bits, &space);
	if (!pp || !nc || w <= 0 || h <= 0) return DMR_INVALID_PARAMETER;
	AllocIB *a = allocib(nc, size);
	a->ib.bytesPerPixel = bpp; a->ib.width = w; a->ib.height = h; a->ib.pixelFormat = pf; a->ib.size = size;
	for (int i = 0; i < nc; i++) { a->ch[i].channelOffset = c[i].off; a->ch[i].linePitch = c[i].lp; a->ch[i].pixelPitch = c[i].pp; snprintf(a->ch[i].desc, sizeof a->ch[i].desc, "%s", c[i].desc); }
	*pp = &a->ib;
	return 0;
}
API int DMR_AllocImageRequestBufferDesc(ImageBufferC **pp, int channels)
{
	if (!pp || channels < 0) return DMR_INVALID_PARAMETER;
	*pp = &allocib(channels, 0)->ib;
	return 0;
}
static int releaseib(ImageBufferC **pp)
{
	if (!pp || !*pp) return DMR_INVALID_PARAMETER;
	AllocIB *a = (AllocIB *)*pp;
	if (a->owndata) free(a->ib.data);
	free(a); *pp = NULL;
	return 0;
}
API int DMR_ReleaseImageBuffer(ImageBufferC **pp) { return releaseib(pp); }
API int DMR_ReleaseImageRequestBufferDesc(ImageBufferC **pp) { return releaseib(pp); }
static int copyib(ImageBufferC *src, ImageBufferC **pp, int withData)
{
	if (!src || !pp) return DMR_INVALID_PARAMETER;
	AllocIB *a = allocib(src->channelCount, withData ? (size_t)src->size : 0);
	void *data = a->ib.data;
	a->ib = *src; a->ib.channels = a->ch;
	memcpy(a->ch, src->channels, src->channelCount * sizeof(ChannelC));
	if (withData) { a->ib.data = data; if (src->data) memcpy(data, src->data, src->size); }
	*pp = &a->ib;
	return 0;
}
API int DMR_CopyImageBuffer(ImageBufferC *src, ImageBufferC **pp, int flags) { (void)flags; LOCKED(copyib(src, pp, 1)); }
API int DMR_CopyImageRequestBufferDesc(ImageBufferC *src, ImageBufferC **pp, int flags) { (void)flags; LOCKED(copyib(src, pp, 0)); }

/* events */
static int eventwait(int hDrv, int timeout, unsigned mask, unsigned *result)
{
	DRV(hDrv);
	struct timespec until;
	clock_gettime(CLOCK_MONOTONIC, &until);
	if (timeout > 0) { until.tv_sec += timeout / 1000; until.tv_nsec += (timeout % 1000) * 1000000L; if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; } }
	if (result) *result = 0;
	while (!(d->evpend & mask)) {
		if (timeout == 0) return DMR_TIMEOUT;
		int e = timeout < 0 ? pthread_cond_wait(&cnd, &mtx) : pthread_cond_timedwait(&cnd, &mtx, &until);
		if (!d->drv) return DMR_WAIT_ABANDONED;
		if (e == ETIMEDOUT && !(d->evpend & mask)) return DMR_TIMEOUT;
	}
	if (result) *result = d->evpend & mask;
	d->evpend &= ~mask;
	return 0;
}
API int DMR_EventWaitFor(int hDrv, int timeout, unsigned mask, int a, int b, unsigned *result) { (void)a; (void)b; LOCKED(eventwait(hDrv, timeout, mask, result)); }
static int eventdata(int hDrv, unsigned type, EventDataC *out, int size)
{
	static const char *names[] = { "PnPArrival", "PnPRemoval", "FrameStart", "HistogramReady" };
	DRV(hDrv);
	int b = type == 1 ? 0 : type == 2 ? 1 : type == 4 ? 2 : type == 8 ? 3 : -1;
	Node *res = b < 0 ? NULL : kidn(drvlist(d, "EventSubSystemResults"), names[b]);
	if (!res) return DMR_INVALID_PARAMETER;
	int64_t ts = gI(res, "Timestamp_us");
	EventDataC e = { (unsigned)gI(res, "Count"), (unsigned)ts, (unsigned)(ts >> 32) };
	memcpy(out, &e, size < (int)sizeof e ? (size_t)(size < 0 ? 0 : size) : sizeof e);
	return 0;
}
API int DMR_EventGetData(int hDrv, unsigned type, int a, int b, EventDataC *out, int size) { (void)a; (void)b; LOCKED(eventdata(hDrv, type, out, size)); }
static int updateinputs_api(int hDrv) { DRV(hDrv); updateinputs(d); return 0; }
API int DMR_UpdateDigitalInputs(int hDrv) { LOCKED(updateinputs_api(hDrv)); }

/* RT controller programs: saved as one line of nine numbers per step */
static const char *stepprops[] = { "Address", "FrameID", "Clocks_us", "DigitalInputs", "DigitalOutputs", "SensorHeads", "OpCode", "ControllerRegister", "RegisterValue" };
static int rtprog(int hDrv, int hList, int save)
{
	DRV(hDrv);
	Node *prog = N(hList), *steps;
	char file[1024];
	if (!prog || prog->parent != path(d->drv, "IOSubSystem/HardwareRealTimeController")) return DEV_INVALID_RTC_NUMBER;
	steps = kidn(prog, "RTCtrProgram");
	const char *fn = gS(prog, "Filename");
	if (!*fn) return DMR_INVALID_PARAMETER;
	filename(file, sizeof file, fn, 0, 1, "");
	FILE *f = fopen(file, save ? "w" : "r");
	if (!f) return save ? DMR_FILE_ACCESS_ERROR : DMR_FILE_NOT_FOUND;
	if (save) {
		for (int i = 0; i < steps->nkid; i++)
			if (steps->kid[i]) { for (int k = 0; k < 9; k++) fprintf(f, "%lld%c", (long long)gI(steps->kid[i], stepprops[k]), k < 8 ? ' ' : '\n'); }
	} else {
		long long v[9];
		int cnt = 0;
		Node *ps = kidn(prog, "ProgramSize");
		while (fscanf(f, "%lld %lld %lld %lld %lld %lld %lld %lld %lld", v, v + 1, v + 2, v + 3, v + 4, v + 5, v + 6, v + 7, v + 8) == 9) {
			if (ps->lim & 1 && cnt >= ps->hi.i) break;
			setsteps(prog, cnt + 1);
			for (int k = 0; k < 9; k++) sI(steps->kid[cnt], stepprops[k], v[k]);
			cnt++;
		}
		sIn(ps, 0, cnt); setsteps(prog, cnt);
	}
	fclose(f);
	return 0;
}
API int DMR_LoadRTCtrProgram(int hDrv, int hList) { LOCKED(rtprog(hDrv, hList, 0)); }
API int DMR_SaveRTCtrProgram(int hDrv, int hList) { LOCKED(rtprog(hDrv, hList, 1)); }

/* camera descriptions (frame grabber): copy adds a description, export/import use a file */
static int camdesc(int hDrv, int hList, const char *newName, int op)
{
	DRV(hDrv);
	Node *cds = drvlist(d, "CameraDescriptions"), *cd = N(hList);
	char file[1024], name[256];
	if (!cds || !cd || cd->parent != cds) return DMR_INVALID_PARAMETER;
	if (op == 0) {
		const char *us = strchr(cd->name, '_');
		size_t pl = us ? (size_t)(us - cd->name + 1) : 0;
		if (!newName || !*newName) return DMR_INVALID_PARAMETER;
		if (!strncmp(newName, cd->name, pl)) snprintf(name, sizeof name, "%s", newName);
		else snprintf(name, sizeof name, "%.*s%s", (int)pl, cd->name, newName);
		if (kidn(cds, name)) return DMR_INVALID_PARAMETER;
		Node *n = clonenode(cd, cds, name);
		sS(n, "Name", name);
		refreshdicts(d);
		return 0;
	}
	snprintf(name, sizeof name, "%s.%s", d->ser, cd->name);
	filename(file, sizeof file, name, 0, 0, ".camdesc");
	return op == 1 ? savefile(file, cd) : loadfile(file, cd, NULL);
}
API int DMR_CopyCameraDescription(int hDrv, int hList, const char *name) { LOCKED(camdesc(hDrv, hList, name, 0)); }
API int DMR_ExportCameraDescription(int hDrv, int hList) { LOCKED(camdesc(hDrv, hList, NULL, 1)); }
API int DMR_ImportCameraDescription(int hDrv, int hList) { LOCKED(camdesc(hDrv, hList, NULL, 2)); }

/* user data lives in the device list (kept while the device is closed) */
#define DEVH(hd) Dev *d = devof(hd, 0); do { if (!d || d->list->h != (hd)) return DEV_HANDLE_INVALID; } while (0)
static int createentry(int hDev, int *h)
{
	DEVH(hDev);
	Node *e = path(d->list, "UserData/Entries");
	char name[32];
	if (!e) return DMR_FEATURE_NOT_AVAILABLE;
	for (int i = 0;; i++) { snprintf(name, sizeof name, "Entry%d", i); if (!kidn(e, name)) break; }
	Node *n = mk(e, CT_LIST, name);
	instblock("udentry", n, d);
	*h = n->h;
	return 0;
}
API int DMR_CreateUserDataEntry(int hDev, int *h) { LOCKED(createentry(hDev, h)); }
static int deleteentry(int hDev, int hEntry)
{
	DEVH(hDev);
	Node *n = N(hEntry);
	if (!n || n->parent != path(d->list, "UserData/Entries")) return DMR_INVALID_PARAMETER;
	delnode(n);
	return 0;
}
API int DMR_DeleteUserDataEntry(int hDev, int hEntry) { LOCKED(deleteentry(hDev, hEntry)); }
static int writeuserdata(int hDev)
{
	DEVH(hDev);
	Node *ud = kidn(d->list, "UserData"), *e = kidn(ud, "Entries");
	int64_t used = 0;
	if (!e) return DMR_FEATURE_NOT_AVAILABLE;
	for (int i = 0; i < e->nkid; i++)
		if (e->kid[i]) used += strlen(gS(e->kid[i], "Name")) + strlen(gS(e->kid[i], "Data")) + strlen(gS(e->kid[i], "Password")) + 4;
	if (used > gI(ud, "MemoryAvailable_bytes")) { sI(d->list, "HWUpdateResult", 9); return DMR_EXECUTION_FAILED; }
	sI(ud, "MemoryConsumed_bytes", used); sI(d->list, "HWUpdateResult", 11);
	return 0;
}
API int DMR_WriteUserDataToHardware(int hDev) { LOCKED(writeuserdata(hDev)); }
static int setdeviceid(int hDev, int id)
{
	DEVH(hDev);
	Node *p = kidn(d->list, "DeviceID");
	if (id < p->lo.i || id > p->hi.i) { sI(d->list, "HWUpdateResult", 7); return DMR_INVALID_PARAMETER; }
	sIn(p, 0, id); sI(d->list, "HWUpdateResult", 8);
	return 0;
}
API int DMR_SetDeviceID(int hDev, int id) { LOCKED(setdeviceid(hDev, id)); }
static int updatefirmware(int hDev)
{
	DEVH(hDev);
	if (d->drv) { sI(d->list, "HWUpdateResult", 3); return DMR_EXECUTION_PROHIBITED; }
	sI(d->list, "HWUpdateResult", 4);
	return 0;
}
API int DMR_UpdateFirmware(int hDev) { LOCKED(updatefirmware(hDev)); }
static int upgrade(int hDev, const char *file)
{
	DEVH(hDev);
	struct stat st;
	if (!file || stat(file, &st)) return DMR_FILE_NOT_FOUND;
	return DMR_INVALID_LICENCE; /* no licence is ever accepted: feature upgrades stay locked */
}
API int DMR_UpgradeDeviceFeatures(int hDev, const char *file, int a, int b) { (void)a; (void)b; LOCKED(upgrade(hDev, file)); }

__attribute__((constructor)) static void setup(void)
{
	pthread_condattr_t a;
	pthread_condattr_init(&a);
	pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
	pthread_cond_init(&cnd, &a);
}

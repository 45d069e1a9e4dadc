/*
 * Stand-in for the native bridge of the YiJie (易接) channel SDK, libgangaOnlineUnityHelper.so, whose
 * functions src/YiSDK.cs declares with [DllImport("gangaOnlineUnityHelper")]. Each function here has the C
 * signature the .NET marshaller calls with (IntPtr -> void *, string -> UTF-8 const char *, int -> int,
 * bool return -> 4-byte int) and hands its name and its arguments, as text, to one managed handler that the
 * Stubs assembly registers through standin_set_handler (stubs/Sdk/ChannelSdk.cs); the handler does what the
 * channel SDK would. Without a handler every call does nothing and answers 0.
 * No header is included: this file defines a function named exit, which must not meet the C library's.
 */

#define EXPORT __attribute__((visibility("default")))

typedef int (*standin_handler)(const char *name, int argc, const char **argv);

static standin_handler handler;

EXPORT void standin_set_handler(standin_handler h)
{
	handler = h;
}

static int forward(const char *name, int argc, const char **argv)
{
	return handler ? handler(name, argc, argv) : 0;
}

/* Decimal text of an int, into a buffer of at least 12 chars. */
static const char *int_text(char *buf, int value)
{
	char tmp[12];
	int n = 0, i = 0;
	unsigned int u = value < 0 ? 0u - (unsigned int)value : (unsigned int)value;
	do { tmp[n++] = (char)('0' + u % 10u); u /= 10u; } while (u != 0u);
	if (value < 0) buf[i++] = '-';
	while (n > 0) buf[i++] = tmp[--n];
	buf[i] = '\0';
	return buf;
}

/* Hexadecimal text of a pointer, into a buffer of at least 19 chars. */
static const char *ptr_text(char *buf, const void *p)
{
	static const char digits[] = "0123456789abcdef";
	unsigned long v = (unsigned long)p;
	char tmp[16];
	int n = 0, i = 0;
	do { tmp[n++] = digits[v & 15ul]; v >>= 4; } while (v != 0ul);
	buf[i++] = '0';
	buf[i++] = 'x';
	while (n > 0) buf[i++] = tmp[--n];
	buf[i] = '\0';
	return buf;
}

EXPORT int isMusicEnabled(void *context)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context) };
	return forward("isMusicEnabled", 1, argv);
}

EXPORT void exit(void *context, const char *gameObject, const char *listener)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), gameObject, listener };
	forward("exit", 3, argv);
}

EXPORT void onCreate_listener(void *context, const char *gameObject, const char *listener)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), gameObject, listener };
	forward("onCreate_listener", 3, argv);
}

EXPORT void login(void *context, const char *customParams)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), customParams };
	forward("login", 2, argv);
}

EXPORT void logout(void *context, const char *customParams)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), customParams };
	forward("logout", 2, argv);
}

EXPORT void charge(void *context, const char *gameObject, const char *itemName, int unitPrice, int count,
	const char *callBackInfo, const char *callBackUrl, const char *payResultListener)
{
	char c[20], p[12], n[12];
	const char *argv[] = { ptr_text(c, context), gameObject, itemName, int_text(p, unitPrice), int_text(n, count),
		callBackInfo, callBackUrl, payResultListener };
	forward("charge", 8, argv);
}

EXPORT void pay(void *context, const char *gameObject, int unitPrice, const char *unitName, int count,
	const char *callBackInfo, const char *callBackUrl, const char *payResultListener)
{
	char c[20], p[12], n[12];
	const char *argv[] = { ptr_text(c, context), gameObject, int_text(p, unitPrice), unitName, int_text(n, count),
		callBackInfo, callBackUrl, payResultListener };
	forward("pay", 8, argv);
}

EXPORT void payExtend(void *context, const char *gameObject, int unitPrice, const char *unitName,
	const char *itemCode, const char *remain, int count, const char *callBackInfo, const char *callBackUrl,
	const char *payResultListener)
{
	char c[20], p[12], n[12];
	const char *argv[] = { ptr_text(c, context), gameObject, int_text(p, unitPrice), unitName, itemCode, remain,
		int_text(n, count), callBackInfo, callBackUrl, payResultListener };
	forward("payExtend", 10, argv);
}

EXPORT void setRoleData(void *context, const char *roleId, const char *roleName, const char *roleLevel,
	const char *zoneId, const char *zoneName)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), roleId, roleName, roleLevel, zoneId, zoneName };
	forward("setRoleData", 6, argv);
}

EXPORT void setData(void *context, const char *key, const char *value)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), key, value };
	forward("setData", 3, argv);
}

EXPORT void setLoginListener(void *context, const char *gameObject, const char *listener)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), gameObject, listener };
	forward("setLoginListener", 3, argv);
}

EXPORT void extend(void *context, const char *data, const char *gameObject, const char *listener)
{
	char c[20];
	const char *argv[] = { ptr_text(c, context), data, gameObject, listener };
	forward("extend", 4, argv);
}

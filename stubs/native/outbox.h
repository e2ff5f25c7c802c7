/* Shared by the native stand-ins: appends one line to outbox.log in the folder named by
   CONTACTS_OUTBOX, or contacts-outbox under the temp folder. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void outbox_text(FILE *f, const char *s)
{
	/* Line breaks are written as \n so that one delivery stays one line. */
	for (; s && *s; s++) {
		if (*s == '\r' && s[1] == '\n')
			continue;
		if (*s == '\n' || *s == '\r')
			fputs("\\n", f);
		else
			fputc(*s, f);
	}
}

static FILE *outbox_open(void)
{
	char path[4096];
	const char *folder = getenv("CONTACTS_OUTBOX");
	if (!folder || !*folder) {
		const char *tmp = getenv("TMPDIR");
		snprintf(path, sizeof path, "%s/contacts-outbox", tmp && *tmp ? tmp : "/tmp");
		mkdir(path, 0777);
	} else {
		snprintf(path, sizeof path, "%s", folder);
		mkdir(path, 0777);
	}
	strncat(path, "/outbox.log", sizeof path - strlen(path) - 1);
	return fopen(path, "a");
}

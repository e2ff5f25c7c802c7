/* Stands in for Simple MAPI's MAPI32.DLL: MAPISendMail records the message in the outbox
   instead of handing it to a mail client. The structures follow the Windows layout (ULONG is
   32 bits there). */
#include <stdint.h>
#include "outbox.h"

typedef struct {
	uint32_t ulReserved;
	uint32_t ulRecipClass;
	char *lpszName;
	char *lpszAddress;
	uint32_t ulEIDSize;
	void *lpEntryID;
} MapiRecipDesc;

typedef struct {
	uint32_t ulReserved;
	uint32_t flFlags;
	uint32_t nPosition;
	char *lpszPathName;
	char *lpszFileName;
	void *lpFileType;
} MapiFileDesc;

typedef struct {
	uint32_t ulReserved;
	char *lpszSubject;
	char *lpszNoteText;
	char *lpszMessageType;
	char *lpszDateReceived;
	char *lpszConversationID;
	uint32_t flFlags;
	MapiRecipDesc *lpOriginator;
	uint32_t nRecipCount;
	MapiRecipDesc *lpRecips;
	uint32_t nFileCount;
	MapiFileDesc *lpFiles;
} MapiMessage;

#define MAPI_E_FAILURE 2

static void recipients(FILE *f, const MapiMessage *m, uint32_t recipClass)
{
	int first = 1;
	for (uint32_t i = 0; i < m->nRecipCount; i++) {
		const MapiRecipDesc *r = &m->lpRecips[i];
		if (r->ulRecipClass != recipClass)
			continue;
		if (!first)
			fputs(", ", f);
		first = 0;
		/* "Name <address>", or the address alone when there is no name. */
		if (r->lpszName && *r->lpszName) {
			outbox_text(f, r->lpszName);
			fputs(" <", f);
			outbox_text(f, r->lpszAddress);
			fputc('>', f);
		} else {
			outbox_text(f, r->lpszAddress);
		}
	}
}

uint32_t MAPISendMail(uintptr_t lhSession, uintptr_t ulUIParam, MapiMessage *lpMessage, uint32_t flFlags, uint32_t ulReserved)
{
	FILE *f = outbox_open();
	if (!f)
		return MAPI_E_FAILURE;
	fputs("mapi to=", f);
	recipients(f, lpMessage, 1);
	fputs("; cc=", f);
	recipients(f, lpMessage, 2);
	fputs("; bcc=", f);
	recipients(f, lpMessage, 3);
	fputs("; subject=", f);
	outbox_text(f, lpMessage->lpszSubject);
	fputs("; body=", f);
	outbox_text(f, lpMessage->lpszNoteText);
	fputs("; attach=", f);
	for (uint32_t i = 0; i < lpMessage->nFileCount; i++) {
		if (i > 0)
			fputs(", ", f);
		outbox_text(f, lpMessage->lpFiles[i].lpszPathName);
	}
	fputc('\n', f);
	fclose(f);
	return 0;
}

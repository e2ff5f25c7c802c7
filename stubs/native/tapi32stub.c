/* Stands in for TAPI's tapi32.dll: tapiRequestMakeCall records the number and the called
   party in the outbox instead of dialling. */
#include <stdint.h>
#include "outbox.h"

#define TAPIERR_NOREQUESTRECIPIENT -2

int32_t tapiRequestMakeCall(const char *lpszDestAddress, const char *lpszAppName, const char *lpszCalledParty, const char *lpszComment)
{
	FILE *f = outbox_open();
	if (!f)
		return TAPIERR_NOREQUESTRECIPIENT;
	fputs("tapi dial ", f);
	outbox_text(f, lpszDestAddress);
	fputc(' ', f);
	outbox_text(f, lpszCalledParty);
	fputc('\n', f);
	fclose(f);
	return 0;
}

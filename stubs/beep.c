/*
 * Stand-in for the PC speaker's Beep(frequency, duration) from Windows' kernel32.dll, which
 * Util.Beep imports. FeedExpress.exe.config maps kernel32.dll to this library under Mono.
 * There is no speaker to drive: it says on stderr what it was asked to play.
 */
#include <stdio.h>

int Beep(int frequency, int duration)
{
	fprintf(stderr, "Beep: %d Hz for %d ms\n", frequency, duration);
	return 1;
}

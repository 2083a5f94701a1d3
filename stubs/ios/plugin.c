/* Stand-in for the iOS native plugin behind [DllImport("__Internal")]: built by gcc into lib__Internal.so.
   Each function prints its name and argument; no web view is opened. */
#include <stdio.h>

static void say(const char *name, const char *arg) { printf("%s: %s\n", name, arg); fflush(stdout); }
void OpenWebview(const char *url) { say("OpenWebview", url); }
void OpenWebview1(const char *url) { say("OpenWebview1", url); }
void OpenWebview2(const char *url) { say("OpenWebview2", url); }
void ShareInstagram(const char *path) { say("ShareInstagram", path); }

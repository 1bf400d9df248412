/*
 * Stand-in for the two Windows kernel32 calls the project makes, for Mono on Linux
 * (built into libkernel32.so beside each program's output by Directory.Build.targets).
 * It is not the Windows library: only WritePrivateProfileString and SetConsoleCtrlHandler.
 */
#include <ctype.h>
#include <pthread.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

/* ---- WritePrivateProfileString ---- */

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = '\0';
	return s;
}

/* Is this line "[section]" (case ignored)? */
static int is_section(const char *line, const char *section)
{
	char buf[1024], *t, *end;
	snprintf(buf, sizeof buf, "%s", line);
	t = trim(buf);
	if (*t != '[' || (end = strchr(t, ']')) == NULL)
		return 0;
	*end = '\0';
	return strcasecmp(trim(t + 1), section) == 0;
}

/* Is this line "key = ..." (case ignored)? */
static int is_key(const char *line, const char *key)
{
	char buf[1024], *eq;
	snprintf(buf, sizeof buf, "%s", line);
	if ((eq = strchr(buf, '=')) == NULL)
		return 0;
	*eq = '\0';
	return strcasecmp(trim(buf), key) == 0;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	char **lines = NULL, *text = NULL, *p, *newline = NULL;
	size_t count = 0, len = 0, i;
	long at = -1, last = -1, found = -1;
	int in_section = 0;
	FILE *f;

	if (section == NULL || key == NULL || file == NULL)
		return 0;

	/* Read the whole file (if any) and split it into lines. */
	if ((f = fopen(file, "rb")) != NULL) {
		fseek(f, 0, SEEK_END);
		len = (size_t)ftell(f);
		fseek(f, 0, SEEK_SET);
		text = malloc(len + 1);
		len = fread(text, 1, len, f);
		text[len] = '\0';
		fclose(f);
		lines = malloc((len + 2) * sizeof *lines);
		for (p = text; *p; ) {
			lines[count++] = p;
			p += strcspn(p, "\n");
			if (*p)
				*p++ = '\0';
		}
		for (i = 0; i < count; i++) {
			size_t l = strlen(lines[i]);
			if (l && lines[i][l - 1] == '\r')
				lines[i][l - 1] = '\0';
		}
	}

	/* Find the section, the key in it, and the last non-blank line of the section. */
	for (i = 0; i < count; i++) {
		char *t = lines[i];
		while (isspace((unsigned char)*t))
			t++;
		if (*t == '[') {
			if (in_section)
				break;
			in_section = is_section(t, section);
			if (in_section)
				at = last = (long)i;
			continue;
		}
		if (!in_section)
			continue;
		if (*t)
			last = (long)i;
		if (found < 0 && is_key(t, key))
			found = (long)i;
	}

	if (value != NULL) {
		size_t n = strlen(key) + strlen(value) + 4;
		newline = malloc(n);
		snprintf(newline, n, "%s = %s", key, value);
	}

	if ((f = fopen(file, "wb")) == NULL) {
		free(newline);
		free(lines);
		free(text);
		return 0;
	}
	for (i = 0; i < count; i++) {
		if ((long)i == found) {
			if (newline)
				fprintf(f, "%s\n", newline);
			continue;
		}
		fprintf(f, "%s\n", lines[i]);
		if (found < 0 && (long)i == last && newline)
			fprintf(f, "%s\n", newline);
	}
	if (at < 0 && newline)
		fprintf(f, "%s[%s]\n%s\n", count && *lines[count - 1] ? "\n" : "", section, newline);
	fclose(f);

	free(newline);
	free(lines);
	free(text);
	return 1;
}

/* ---- SetConsoleCtrlHandler ---- */

typedef int (*ctrl_handler)(unsigned int ctrl_type);

#define MAX_HANDLERS 16
static ctrl_handler handlers[MAX_HANDLERS];
static int handler_count;
static pthread_mutex_t handler_lock = PTHREAD_MUTEX_INITIALIZER;
static int signal_pipe[2] = { -1, -1 };

static void on_sigint(int sig)
{
	char c = 0;
	(void)sig;
	if (write(signal_pipe[1], &c, 1) < 0) {
		/* nothing can be done inside a signal handler */
	}
}

/* The stand-in's own thread: calls the handlers, last registered first, for each Ctrl+C. */
static void *dispatch(void *arg)
{
	char c;
	(void)arg;
	while (read(signal_pipe[0], &c, 1) == 1) {
		int i, handled = 0;
		pthread_mutex_lock(&handler_lock);
		for (i = handler_count - 1; i >= 0 && !handled; i--)
			handled = handlers[i](0 /* CTRL_C_EVENT */);
		pthread_mutex_unlock(&handler_lock);
		if (!handled) {
			/* As the default handler on Windows: the process ends. */
			signal(SIGINT, SIG_DFL);
			kill(getpid(), SIGINT);
		}
	}
	return NULL;
}

int SetConsoleCtrlHandler(ctrl_handler handler, int add)
{
	int i;
	if (handler == NULL)
		return 0;
	pthread_mutex_lock(&handler_lock);
	if (signal_pipe[0] < 0) {
		pthread_t thread;
		struct sigaction sa;
		if (pipe(signal_pipe) != 0) {
			pthread_mutex_unlock(&handler_lock);
			return 0;
		}
		pthread_create(&thread, NULL, dispatch, NULL);
		pthread_detach(thread);
		memset(&sa, 0, sizeof sa);
		sa.sa_handler = on_sigint;
		sa.sa_flags = SA_RESTART;
		sigemptyset(&sa.sa_mask);
		sigaction(SIGINT, &sa, NULL);
	}
	if (add) {
		if (handler_count < MAX_HANDLERS)
			handlers[handler_count++] = handler;
	} else {
		for (i = 0; i < handler_count; i++)
			if (handlers[i] == handler) {
				memmove(&handlers[i], &handlers[i + 1], (size_t)(handler_count - i - 1) * sizeof *handlers);
				handler_count--;
				break;
			}
	}
	pthread_mutex_unlock(&handler_lock);
	return 1;
}

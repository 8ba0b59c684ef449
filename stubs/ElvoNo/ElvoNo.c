/*
 * Stand-in for ElvoNo.exe, the signing component that SSAssistant supervises.
 * A native program (so that Mono lists it under the name "ElvoNo") that listens on
 * 127.0.0.1:53740 until it is killed and answers:
 *   GET /hi                          -> 200, a greeting
 *   POST /json {"operation": "..."}  -> get_version: its version as message;
 *                                       isDynamicPort: "true" when started with -isDynamicPort,
 *                                       else "false"; any other operation: success false.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <netinet/in.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <unistd.h>

#define VERSION "1.0.0.0"
#define PORT 53740

static int isDynamicPort = 0;

static void reply(int client, const char *status, const char *type, const char *body)
{
    char head[256];
    int n = snprintf(head, sizeof head,
                     "HTTP/1.1 %s\r\nContent-Type: %s\r\nContent-Length: %zu\r\nConnection: close\r\n\r\n",
                     status, type, strlen(body));
    write(client, head, n);
    write(client, body, strlen(body));
}

/* Copies the string value of "operation" in the JSON body into op; empty when absent. */
static void operation_of(const char *body, char *op, size_t size)
{
    const char *p = strstr(body, "\"operation\"");
    size_t i = 0;
    op[0] = '\0';
    if (p == NULL || (p = strchr(p + 11, ':')) == NULL || (p = strchr(p, '"')) == NULL)
        return;
    for (p++; *p && *p != '"' && i + 1 < size; p++)
        op[i++] = *p;
    op[i] = '\0';
}

static void serve(int client)
{
    char request[8192], op[128], body[512];
    size_t length = 0;
    char *end = NULL;
    ssize_t n;

    /* Read the head, then as much of the body as Content-Length announces. */
    while (length + 1 < sizeof request && (n = read(client, request + length, sizeof request - 1 - length)) > 0)
    {
        length += (size_t)n;
        request[length] = '\0';
        if ((end = strstr(request, "\r\n\r\n")) != NULL)
        {
            const char *cl = strcasestr(request, "\r\nContent-Length:");
            size_t want = cl && cl < end ? strtoul(cl + 17, NULL, 10) : 0;
            if (length >= (size_t)(end + 4 - request) + want)
                break;
        }
    }
    if (end == NULL)
        return;

    if (strncmp(request, "GET /hi ", 8) == 0)
    {
        reply(client, "200 OK", "text/plain", "hi, ElvoNo " VERSION);
    }
    else if (strncmp(request, "POST /json ", 11) == 0)
    {
        operation_of(end + 4, op, sizeof op);
        if (strcmp(op, "get_version") == 0)
            snprintf(body, sizeof body, "{\"success\":true,\"error\":\"\",\"messageId\":\"\",\"message\":\"%s\"}", VERSION);
        else if (strcmp(op, "isDynamicPort") == 0)
            snprintf(body, sizeof body, "{\"success\":true,\"error\":\"\",\"messageId\":\"\",\"message\":\"%s\"}",
                     isDynamicPort ? "true" : "false");
        else
            snprintf(body, sizeof body, "{\"success\":false,\"error\":\"Unknown operation: %s\",\"messageId\":\"\",\"message\":null}", op);
        reply(client, "200 OK", "application/json", body);
    }
    else
    {
        reply(client, "404 Not Found", "text/plain", "not found");
    }
}

int main(int argc, char **argv)
{
    struct sockaddr_in address;
    int server, one = 1;

    for (int i = 1; i < argc; i++)
        if (strcasecmp(argv[i], "-isDynamicPort") == 0)
            isDynamicPort = 1;

    signal(SIGPIPE, SIG_IGN);
    server = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(server, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    memset(&address, 0, sizeof address);
    address.sin_family = AF_INET;
    address.sin_port = htons(PORT);
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(server, (struct sockaddr *)&address, sizeof address) != 0 || listen(server, 16) != 0)
    {
        perror("ElvoNo: 127.0.0.1:53740");
        return 1;
    }
    for (;;)
    {
        int client = accept(server, NULL, NULL);
        if (client < 0)
            continue;
        serve(client);
        close(client);
    }
}

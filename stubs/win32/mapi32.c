/* Stands in for Simple MAPI (mapi32.dll), the door to the system's mail client, under Mono, where there
   is no mail client: MAPISendMail appends the message it is handed (subject, body, attached files) to
   the file named by MAPI_STUB_OUTBOX, or mapi-outbox.txt in the temp folder, as a mail client would
   open it for the user to send. The structures are laid out as the program marshals them. */
#include <stdio.h>
#include <stdlib.h>

typedef struct {
    int Reserved;
    int Flags;
    int Position;
    const char *PathName;
    const char *FileName;
    void *FileType;
} MapiFileDesc;

typedef struct {
    int Reserved;
    const char *Subject;
    const char *NoteText;
    const char *MessageType;
    const char *DateReceived;
    const char *ConversationID;
    int Flags;
    void *Originator;
    int RecipCount;
    void *Recips;
    int FileCount;
    MapiFileDesc *Files;
} MapiMessage;

#define MAPI_E_FAILURE 2

int MAPISendMail(void *session, void *hwnd, const MapiMessage *message, int flags, int reserved)
{
    char path[4096];
    const char *outbox = getenv("MAPI_STUB_OUTBOX");
    const char *tmp = getenv("TMPDIR");
    FILE *f;
    int i;
    (void)session; (void)hwnd; (void)flags; (void)reserved;

    if (outbox == NULL) {
        snprintf(path, sizeof path, "%s/mapi-outbox.txt", tmp != NULL ? tmp : "/tmp");
        outbox = path;
    }
    f = fopen(outbox, "a");
    if (f == NULL)
        return MAPI_E_FAILURE;
    fprintf(f, "Subject: %s\n", message->Subject != NULL ? message->Subject : "");
    for (i = 0; i < message->FileCount; i++)
        fprintf(f, "Attachment: %s\n", message->Files[i].PathName != NULL ? message->Files[i].PathName : "");
    fprintf(f, "\n%s\n.\n", message->NoteText != NULL ? message->NoteText : "");
    fclose(f);
    return 0;
}

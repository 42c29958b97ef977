/*
 * Dialogue speakers; UNKNOWN is -2, and no member takes -1.
 */
namespace Nodes{
    public enum DialogueSpeachers{
        UNKNOWN = -2,
        NARRATOR = 0,
        OTHER = 1,
    }
}

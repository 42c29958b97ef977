/*
 * Declares a MonoBehaviour with no members, so it adds no behaviour of its own.
 */
namespace SavePrint
{
    using UnityEngine;

    public class BugReportImporter : MonoBehaviour
    {
    }
}

/*
 * The status widget where the departments' conversation lines appear. GameStatusUI hides it until
 * the stage starts and shows it from then on.
 */
using UnityEngine;

public class SefiraConversationController : MonoBehaviour
{
}

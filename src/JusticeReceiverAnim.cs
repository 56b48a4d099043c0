/*
 * Adds nothing of its own; all behaviour comes from CreatureAnimScript.
 */
using UnityEngine;

public class JusticeReceiverAnim : CreatureAnimScript {
}

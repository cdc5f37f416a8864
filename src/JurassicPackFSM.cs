/*
 * Uses the base animal state machine unchanged, without key input or gun-mode colliders.
 */
using UnityEngine;

public class JurassicPackFSM : AnimatorFSM
{

}

/*
 * Character subtype with no added behavior; its attributes require Animator, AudioSource,
 * Collider2D and Rigidbody2D.
 */
using UnityEngine;

[RequireComponent(typeof (Animator))]
[RequireComponent(typeof (AudioSource))]
[RequireComponent(typeof (Collider2D))]
[RequireComponent(typeof (Rigidbody2D))]
public class CharacterFat : Character
{
}

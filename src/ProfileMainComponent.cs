/*
 * A BaseComponent subclass with no members of its own; all its behavior is inherited.
 */
using UnityEngine;

public class ProfileMainComponent : BaseComponent {
}

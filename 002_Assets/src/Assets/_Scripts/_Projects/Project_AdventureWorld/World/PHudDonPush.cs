/*
 * Adds no members to PUIBase and only places that base behaviour on the object under its own type.
 */
using UnityEngine;

public class PHudDonPush : PUIBase
{
}

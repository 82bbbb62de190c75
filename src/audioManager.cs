/*
 * Internal class declared with no fields, methods or behaviour.
 */
using UnityEngine;

internal class audioManager
{
}

/*
 * Serializable type MBT1220 that declares no members, so it carries no data.
 */
using UnityEngine;

[System.Serializable]
public class MBT1220
{

}

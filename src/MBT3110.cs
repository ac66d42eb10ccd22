/*
 * Serializable message holding an error code, an act_user value and a ReceivingReport string.
 */
using UnityEngine;

[System.Serializable]
public class MBT3110
{
	public int	  error;
	public int	  act_user;
	public string ReceivingReport;
}

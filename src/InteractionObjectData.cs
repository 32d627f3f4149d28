/*
 * Plain data record holding an object's name, ID, interaction type and float values.
 */
using UnityEngine;

public class InteractionObjectData {
	public string ObjectName;
	public int ObjectID;
	public InteractionObject.InteractionType Type;
	public float[] Values;
}

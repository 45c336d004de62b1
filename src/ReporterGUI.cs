/*
 * Forwards Unity's OnGUI calls to a Reporter component fetched from the same GameObject in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	Reporter reporter;

	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	
	void OnGUI()
    {
		reporter.OnGUIDraw();
	}
}

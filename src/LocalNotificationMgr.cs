using UnityEngine;

/// <summary>
/// Service object of GameManager with no members here (only its gameObject is used).
/// </summary>
public class LocalNotificationMgr : MonoBehaviour
{
}

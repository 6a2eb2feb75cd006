// Stand-in for the Android runtime-permission plugin (Permissions): each permission is a device setting,
// granted unless the host or a test sets it denied; a request answers the named GameObject's callback by
// SendMessage with "GRANTED" or "DENIED", as the plugin's UnitySendMessage does: the user's answer to the
// system dialog where the host set one (a grant changes the setting), else the setting as it is.
using System.Collections.Generic;
using UnityEngine;

public static class Permissions
{
    public enum eMediaType
    {
        PHONE,
        STORAGE
    }

    public enum eStatusType
    {
        GRANTED,
        DENIED
    }

    private static readonly Dictionary<eMediaType, eStatusType> m_DeviceStatus = new Dictionary<eMediaType, eStatusType>();
    private static readonly Dictionary<eMediaType, eStatusType> m_RequestAnswers = new Dictionary<eMediaType, eStatusType>();

    //-----------------------------------------------------
    static Permissions()
    {
        EngineHost.Resetting += m_DeviceStatus.Clear;
        EngineHost.Resetting += m_RequestAnswers.Clear;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: sets a permission as the user left it in the device settings.
    /// </summary>
    public static void SetDeviceStatus(eMediaType mediaType, eStatusType status)
    {
        m_DeviceStatus[mediaType] = status;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Host: what the user answers when the system dialog asks for the permission.
    /// </summary>
    public static void SetRequestAnswer(eMediaType mediaType, eStatusType answer)
    {
        m_RequestAnswers[mediaType] = answer;
    }

    //-----------------------------------------------------
    /// <summary>
    /// The permission's setting on the device.
    /// </summary>
    public static eStatusType GetDeviceStatus(eMediaType mediaType)
    {
        eStatusType status;
        return m_DeviceStatus.TryGetValue(mediaType, out status) ? status : eStatusType.GRANTED;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Whether the permissions the app cannot run without (Phone and Storage) are granted.
    /// </summary>
    public static bool AreRequiredPermissionsGranted()
    {
        return GetDeviceStatus(eMediaType.PHONE) == eStatusType.GRANTED
            && GetDeviceStatus(eMediaType.STORAGE) == eStatusType.GRANTED;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Asks for a permission: the user's answer, or the device setting where the host set no answer, is
    /// sent to the callback method of the GameObject with the given name.
    /// </summary>
    public static void RequestPermission(eMediaType mediaType, string gameObjectName, string callbackMethod)
    {
        GameObject receiver = GameObject.Find(gameObjectName);
        if (receiver == null)
        {
            Debug.LogWarning("Permissions: no GameObject named " + gameObjectName + " to answer " + callbackMethod);
            return;
        }

        eStatusType answer;
        if (m_RequestAnswers.TryGetValue(mediaType, out answer))
        {
            SetDeviceStatus(mediaType, answer);
        }
        receiver.SendMessage(callbackMethod, GetDeviceStatus(mediaType).ToString());
    }
}

// Stand-in for the native sharing plugin (SharingManager) that saves pictures to the device's photo
// library: the library is Application.persistentDataPath; the photo-library authorization
// is a device setting (authorized unless the host sets otherwise), reported before each save; a saved
// image is answered through m_SharingResult.
using System;
using System.IO;
using UnityEngine;

public class SharingManager : StandInSingleton<SharingManager>
{
    public enum AuthorizationStatus
    {
        NotDetermined,
        Restricted,
        Denied,
        Authorized
    }

    public enum eSharingResult
    {
        SUCCESS
    }

    public enum eSharingDescription
    {
        IMAGE_SAVED
    }

    public struct sSharingDelegate
    {
        public eSharingResult result;
        public eSharingDescription description;
    }

    public Action<AuthorizationStatus> m_OnPhotosAuthorization;
    public Action<sSharingDelegate> m_SharingResult;

    //-----------------------------------------------------
    /// <summary>
    /// Host: the photo-library authorization the user gave the app.
    /// </summary>
    public AuthorizationStatus PhotosAuthorization { get; set; } = AuthorizationStatus.Authorized;

    //-----------------------------------------------------
    /// <summary>
    /// Reports the photo-library authorization, then, when authorized, writes the image as
    /// &lt;fileName&gt;.png into the library folder and reports it saved.
    /// </summary>
    public void SaveImageToLibrary(Texture2D image, string fileName)
    {
        AuthorizationStatus status = PhotosAuthorization;
        if (m_OnPhotosAuthorization != null)
        {
            m_OnPhotosAuthorization(status);
        }
        if (status != AuthorizationStatus.Authorized)
        {
            return;
        }

        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName + ".png"), image.EncodeToPNG());

        if (m_SharingResult != null)
        {
            sSharingDelegate answer = new sSharingDelegate();
            answer.result = eSharingResult.SUCCESS;
            answer.description = eSharingDescription.IMAGE_SAVED;
            m_SharingResult(answer);
        }
    }
}

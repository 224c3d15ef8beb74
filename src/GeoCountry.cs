/*
 * Fetches a web address once when the component starts, waits across frames for the response, then
 * logs either the error or the response body and disposes the request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class GeoCountry : MonoBehaviour
{
    IEnumerator Start()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.my-server.com");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            // Or retrieve results as binary data
            byte[] results = www.downloadHandler.data;
        }
        www.Dispose();
    }
}

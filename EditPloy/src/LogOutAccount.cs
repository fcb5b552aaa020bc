/*
 * Stays alive across scene loads and, when the application quits, starts a coroutine that sends a
 * logout GET request carrying the stored login token, then parses the reply if no error came back.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

public class LogOutAccount : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    protected void OnApplicationQuit()
    {
        SystemEvt.StartCoroutineAction(LogOut());
    }

    public IEnumerator LogOut()
    {
        UnityWebRequest request = UnityWebRequest.Get(IUrl._instance.logout + "&token=" + script.loginRegister.LoginSucces.tokens);
        CommonUtils.SendHead(request);
        request.SendWebRequest();
        // Spins without yielding until the request completes, so the frame that runs this waits on
        // the network.
        while (!request.isDone)
        {
        }
        // The reply is parsed only when no error came back; the request is disposed either way.
        if (request.isDone && request.error == null)
        {
            JsonData reply = JsonMapper.ToObject(request.downloadHandler.text);
            request.Dispose();
            yield return new WaitForEndOfFrame();
        }
        else
            request.Dispose();

    }
}

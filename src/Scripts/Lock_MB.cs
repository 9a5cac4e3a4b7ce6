/*
 * Lock screen with a spinning sprite, a hidden message and a hidden retry button. Reset schedules
 * TimeOut after 15 seconds and Resend every 3 seconds, and Resend calls the Begin methods for the
 * unposted and unresponded posts of the game, login and main services while the object is active.
 * TimeOut stops resending and reveals the label and button. The button's Send_Click ends and
 * closes all three services, then calls Reset to start the timers again.
 */
using UnityEngine;

//锁屏
public class Lock_MB : MonoBehaviour{
    
    public UILabel Label;
    public UISprite Sprite;
    GameObject _Button;
    void Start(){
        
        Sprite.RotateTo(new object[] { "z", 720f, "time", 1f, "looptype", "loop" });

    }

    void OnCreate(GameObject go){
        

        go.transform.localPosition = new Vector3(0, -430);
        go.SetProp("Text", "重试");
        go.SetProp("Size", new Vector3(180f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "Send_Click";
        go.SetActive(false);
        // The button is kept so that TimeOut and Reset can show or hide it; Reset tolerates it not
        // existing yet.
        _Button = go;
    }

    //计时超时
    void TimeOut(){
        
        CancelInvoke("Resend");
        Label.SetActive(true);
        _Button.SetActive(true);
        
    }

    //点击重新发送
    void Send_Click(){

        GameService.Instance.PostGame_UnPost_End();
        GameService.Instance.PostGame_UnResponse_End();
        GameService.Instance.CloseGame();

        GameService.Instance.PostLogin_UnPost_End();
        GameService.Instance.PostLogin_UnResponse_End();
        GameService.Instance.CloseLogin();

        GameService.Instance.PostMain_UnPost_End();
        GameService.Instance.PostMain_UnResponse_End();
        GameService.Instance.CloseMain();

        Reset();

    }

    void Resend(){

        if (!gameObject.activeSelf) { return; }

        GameService.Instance.PostGame_UnPost_Begin();
        GameService.Instance.PostGame_UnResponse_Begin();

        GameService.Instance.PostLogin_UnPost_Begin();
        GameService.Instance.PostLogin_UnResponse_Begin();

        GameService.Instance.PostMain_UnPost_Begin();
        GameService.Instance.PostMain_UnResponse_Begin();

    }

    //重置计时
    void Reset() {

        // Cancelling first leaves a single pending TimeOut and a single repeating Resend, however
        // many times Reset runs.
        CancelInvoke("TimeOut");
        Invoke("TimeOut", 15f);
        
        CancelInvoke("Resend");
        InvokeRepeating("Resend", 3f, 3f);
        Label.SetActive(false);

        if (_Button != null) {
            _Button.SetActive(false);
        }

    }

}

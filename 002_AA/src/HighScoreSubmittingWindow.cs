/*
 * Shows progress while the finished multiplayer match is uploaded. Opening resets the bar to empty
 * and starts the upload unless the network manager is busy; the request's progress callback then
 * fills the bar. If no request can be created, an alert titled Error leads back to
 * HostMultiplayerWindow.
 */
using System.Collections;
using BestHTTP;
using MiroRix.Network;
using MiroRix.UI;
using TMPro;
using UnityEngine;

public class HighScoreSubmittingWindow : ProjectRomeWindow
{
    public TextMeshProUGUI progressMessageLbl;
    public SlicedFilledImage progressImg;
    
    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        progressImg.fillAmount = 0f;
        SubmitHighScore();
        yield return base.ProcessOpen(parameters);
    }

    protected override void Enable()
    {
        base.Enable();
    }

    protected override void Disable()
    {
        base.Disable();
    }

    private void InstanceOnonUploadMultiplayerNewGameResult(MultiplayerManager.MultiplayerResult obj)
    {
        Debug.LogFormat("Upload MultiplayerResult - obj: {0}", obj.wasSuccessful);

        if (obj.wasSuccessful == false)
        {
            WindowManager.instance
                         .OpenWindow<AlertWindow>(new AlertWindowParams
                          { 
                              message = obj.error,
                              closeFunc = () =>
                              {
                                  WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
                              }
                          });
        }
    }

    private void SubmitHighScore()
    {
        if (GameNetworkManager.instance.IsBusy())
        {
            return;
        }

        // A null result means nothing was sent; the branch below handles it before any callback is
        // attached.
        var request = ResourceSingleton<MultiplayerManager>.Instance.UploadMultiplayerGame(null);
        
        if (request == null)
        {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams
            {
                title = "Error",
                closeFunc = () =>
                {
                    WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
                }
            });
            return;
        }
        
        // Attached before Send so that progress reports from the start of the upload reach the
        // bar.
        request.OnUploadProgress += OnUploadProgress;
        request.Send();
    }
    
    private void OnUploadProgress(HTTPRequest originalrequest, long uploaded, long uploadlength)
    {
        // Fraction of bytes sent; for example, 512 of 2048 bytes gives 0.25, a quarter-filled bar.
        var percentComplete = uploaded / (float)uploadlength;
        progressImg.fillAmount = percentComplete;
    }
}

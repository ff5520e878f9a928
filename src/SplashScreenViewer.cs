/*
 * Shows splash-screen initialization progress and a fallback window. Show moves the UpdateInfo
 * subscription to the new target and schedules ShowNoConnection after 30 seconds. Each init step's
 * name appears as "<name> is initializing...". Hide stops this component's coroutines and
 * unsubscribes.
 */
using GoopEscape.Logic;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

public class SplashscreenViewer : BaseTargetViewer<SplashscreenInitialization>
{
    private const float TIME_OF_WAITING = 30f;

    [SerializeField]
    private Text infoLabel;

    [SerializeField]
    private GameObject noConnectionWindow;

    private string initInfo = string.Empty;

    public override void Show(SplashscreenInitialization target)
    {
        if (this.Target != null) // Disable previous target
        {
            this.Target.OnInitedType -= UpdateInfo;
        }

        base.Show(target);
        if (this.Target == null)
        {
            return;
        }

        this.Target.OnInitedType += UpdateInfo;
        this.DelayedCall(TIME_OF_WAITING, ShowNoConnection);
    }

    public override void Hide()
    {
        // StopAllCoroutines ends every coroutine started on this component, before the event link
        // is removed.
        this.StopAllCoroutines();
        if (this.Target != null) // Disable previous target
        {
            this.Target.OnInitedType -= UpdateInfo;
        }

        base.Hide();
    }

    public void Exit()
    {
        Application.Quit();
    }

    private void UpdateInfo(string info)
    {
        if (infoLabel != null)
        {
            infoLabel.text = string.Format("{0} is initializing...", info);
            // initInfo records the last step name only when the label exists.
            this.initInfo = info;
        }
    }

    private void ShowNoConnection()
    {
        GameObjectHelper.SetActive(noConnectionWindow, true);
    }
}

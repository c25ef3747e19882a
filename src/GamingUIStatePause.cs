/*
 * Drives the pause-menu state by fading the pause canvas in on entry and out on exit, and showing
 * ads while paused.
 */
using UnityEngine;

public class GamingUIStatePause : GamingUIStateBase {

    public override void onInitialized () {
		base.onInitialized();
        // Start hidden and non-interactive so the first begin fades it in.
        _context.Pause.alpha = 0;
        _context.Pause.blocksRaycasts =  false;
    }

    public override void begin () {
		base.begin();
        DoFade(_context.Pause, 1, 0.3f);
        if (!GameManager.IsGuiding && !GameManager.RemoveAds)
        {
            PluginController.Instance.ShowBanner();
            // When IsApplicationPause is set, no interstitial is shown and the UI cover is turned
            // off instead.
            if (!GamingManager.Instance.IsApplicationPause)
            {
                PluginController.Instance.ShowInterstitial(false);
            }
            else
            {
                UIMaskCover.SetUICoverFalse();
            }

        }

    }

    public override void end () {
		base.end();
        DoFade(_context.Pause, 0, 0.3f);
        PluginController.Instance.HideBanner();
    }

    public override void update (float deltaTime) {

    }
}

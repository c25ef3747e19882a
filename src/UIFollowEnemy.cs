using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class UIFollowEnemy : MonoBehaviour
{
	public Camera gameCamera;
	public Camera uiCamera;

    /// <summary>
    /// 目标卡屏幕坐标偏移
    /// </summary>
	public Vector3 offSet = Vector3.zero;

    /// <summary>
    /// 跟随半径
    /// </summary>
	public float radius = 64;

    /// <summary>
    /// 边缘偏移值
    /// </summary>
    public float fix = 24f;

    /// <summary>
    /// Fall back lazily: Camera.main for the game view, and a camera that renders this object's
    /// layer for the UI.
    /// </summary>
    Camera mGameCamera { get { if (!gameCamera) gameCamera = Camera.main; return gameCamera; } }
    Camera mUICamera { get { if (!uiCamera) uiCamera = FindCameraForLayer(gameObject.layer); return uiCamera; } }

    public AgentEnemy Enemy { get; set; }
    public bool IsVisible { get; private set; }

    public Mode screenMode = Mode.Both;
	
	public Image image;

	Transform mTransform;
	Transform pTransform;

	public Transform point;

	void Awake()
	{
		mTransform = transform;

		if (image)
		{
			image.enabled = false;
		}
	}

	/// <summary>
	/// Order: NGUI UICamera list, then Camera.main, then any enabled camera. E.g. layer 5 gives
	/// mask 1 &lt;&lt; 5 = 32.
	/// </summary>
	Camera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;

		// First check to see if the game camera can see it
		Camera cam;
		for (int i = 0; i < UICamera.list.size; ++i)
		{
			cam = UICamera.list.buffer[i].cachedCamera;
			if (cam && (cam.cullingMask & mask) != 0) return cam;
		}

		// Next check the main camera
		cam = Camera.main;
		if (cam && (cam.cullingMask & mask) != 0) return cam;

		// Search the entire list of cameras for one that contains this layer in its mask
		Camera[] cameras = new Camera[Camera.allCamerasCount];
		int camCount = Camera.GetAllCameras(cameras);

		for (int i = 0; i < camCount; ++i)
		{
			cam = cameras[i];
			if (cam && cam.enabled && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

    void Update()
    {
        // Updates every fifth frame only, so the icon can trail the enemy by up to four frames.
        if (Time.frameCount % 5 != 0)
        {
            return;
        }

        if (!Enemy)
        {
            // Despawns itself once the enemy is cleared.
            PoolManager.Pools["POOL_UI_HUD"].Despawn(mTransform);
            return;
        }

        if (!mGameCamera || !mUICamera)
        {
            return;
        }

        Vector3 pos = Enemy.HeadPosition;

        //3D point direction relative to the game camera
        Vector3 dir = pos - mGameCamera.transform.position;
        Vector3 dirProj = Vector3.Project(dir, mGameCamera.transform.forward);
        // Counts as behind when the camera's forward and the projected direction point opposite
        // ways in z. With forward.z exactly 0 it never does.
        bool isFlip = ((mGameCamera.transform.forward.z > 0) && (dirProj.z < 0)) || ((mGameCamera.transform.forward.z < 0) && (dirProj.z > 0));
        //using game camera screen coordinates to deal with the game camera LAG
        //but we need reverse the screen otherwise it will be displayed inconsistently with the original points.
        Vector3 gScreenPos = mGameCamera.WorldToViewportPoint(pos);
        
        if (isFlip)
        {
            // A point behind the camera projects mirrored around the centre; mirroring it back puts
            // the arrow on the enemy's side, in front of the camera.
            gScreenPos = new Vector3(1f - gScreenPos.x, 1f - gScreenPos.y, -gScreenPos.z);
        }

        //use game camera screen coordinates (normalized) to calculate UI camera separation coordinate point.
        Vector3 uPos = mUICamera.ViewportToWorldPoint(gScreenPos);

        if (screenMode == Mode.Both)
        {
            IsVisible = true;
        }
        else
        {
            // determine if its on screen... (a point behind the camera is not)
            bool isOn = (mGameCamera.orthographic || !isFlip && gScreenPos.z > 0f) && gScreenPos.x > 0f && gScreenPos.x < 1f && gScreenPos.y > 0f && gScreenPos.y < 1f;

            switch (screenMode)
            {
                case Mode.Out:
                    IsVisible = !isOn;
                    break;

                case Mode.In:
                    IsVisible = isOn;
                    break;
            }
        }

        OnUpdate(uPos);
    }

	private void OnUpdate(Vector3 uPos)
	{
        if (IsVisible)
		{
			mTransform.position = uPos;

			Vector3 pos = mTransform.localPosition;
			//set relative position
			pos.z = 0f;
			var newPos = pos;
			// Clamps to a 480 x 320 half-extent less fix, scaling the whole vector to keep its
			// direction. E.g. fix 24, pos (912, 100): x = 2, y ≈ 0.34, so newPos = (456, 50) on
			// the right edge.
			float x = Mathf.Abs(pos.x) / (480 - fix);
			float y = Mathf.Abs(pos.y) / (320 - fix);
			if (x > 1 && x > y)
			{
				newPos = pos / x;
			}
			if (y > 1 && y > x)
			{
				newPos = pos / y;
			}

			mTransform.localPosition = newPos + offSet;
			
			if (pTransform)
			{
				// The point sits radius units (64) from the parent's origin toward the icon, as a
				// sibling of the icon.
				Vector3 off = newPos * (radius / newPos.magnitude);

				pTransform.localPosition = off;

				Quaternion q = Quaternion.identity;
				q.SetLookRotation(newPos);
				pTransform.localRotation = q;
				pTransform.Rotate(90 * Vector3.up, Space.World);
			}
		}

		if (pTransform)
		{
			// Point and image are hidden whenever IsVisible is false, though positions are only
			// updated while visible.
			pTransform.gameObject.SetActive(IsVisible);
		}

		if (image)
		{
			image.enabled = IsVisible;
		}
	}

	public void ShowPoint()
	{
		if (point && !pTransform)
		{
			// Spawned once and parented beside the icon so it doesn't inherit the icon's offset;
			// inactive until the first visible update.
			pTransform = PoolManager.Pools["POOL_UI_HUD"].Spawn(point);
			pTransform.name = mTransform.name + "_Point";
			pTransform.SetParent(mTransform.parent);
            pTransform.localScale = Vector3.one;
			pTransform.gameObject.SetActive(false);
		}
	}

	public void HidePoint()
	{
		if (pTransform)
		{
			if (PoolManager.Pools["POOL_UI_HUD"].IsSpawned(pTransform))
			{
				PoolManager.Pools["POOL_UI_HUD"].Despawn(pTransform);
			}
			pTransform = null;
		}
	}

    /// <summary>
    /// Both: always shown; In: only on screen; Out: only off screen.
    /// </summary>
    public enum Mode
    {
        Both,
        In,
        Out
    }
}

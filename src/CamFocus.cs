/*
 * Drives the camera: coroutines slide thisCam between local positions and change its orthographic
 * size, while Update shakes the main camera's transform. Start must run first, since it caches the
 * resting position camOrgPos that Move(start) and SizeChange aim at, the background's starting
 * scale, and the main camera's resting position used by the shake. Zooming out eases the size over
 * frames in SmoothSize, while zooming in snaps back through InstantCamSizeChange. Both resize the
 * background quad through SetBackGroundSize and move the confetti and background particle systems
 * to a local height equal to the new size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamFocus : MonoBehaviour {

		public Camera thisCam;
		public float moveTime = 1f;
		public float sizeTime = 1f;

		Vector3 camOrgPos;
		/// <summary>
		/// Speed for SmoothMovement in units per second, fixed in Start, so editing moveTime
		/// afterwards has no effect.
		/// </summary>
		float inverseMoveTime;
		/// <summary>
		/// Coroutine handles are kept so a new Move or SizeChange can stop the one still running
		/// before starting another.
		/// </summary>
		IEnumerator smthMove;
		Coroutine lastMoveRoutine;
		IEnumerator smthCam;
		Coroutine lastCamRoutine;
		public Transform backGround;
		Vector3 vtr;
		Vector3 heightVtr;
		float aspect;
		public GameObject confetti;

		BgParticleManager bgM;

		/// <summary>
		/// Resting local position of the main camera, which the shake jitters around and returns
		/// to; it is kept apart from camOrgPos, which belongs to thisCam.
		/// </summary>
		Vector3 orgCamPos;

		// Use this for initialization
		void Start () {
			bgM = FindObjectOfType<BgParticleManager> ();
			camOrgPos = thisCam.transform.localPosition;
			inverseMoveTime = 1f/moveTime;

			// Keeps the background's original z scale, since SetBackGroundSize only overwrites x
			// and y.
			vtr = backGround.localScale;
			SetBackGroundSize ();

			m_transform = Camera.main.transform;
			orgCamPos = m_transform.localPosition;
		}

		/// <summary>
		/// Stops the previous slide first so two coroutines never fight over the camera position.
		/// </summary>
		public void Move(Vector3 start,Vector3 end) {
			if (lastMoveRoutine != null)
				StopCoroutine (lastMoveRoutine);
			
			smthMove = SmoothMovement (start, end);
			lastMoveRoutine = StartCoroutine (smthMove);
		}

		/// <summary>
		/// Slides from start back to the resting position captured in Start.
		/// </summary>
		public void Move(Vector3 start) {
			if (smthMove != null)
				StopCoroutine (smthMove);

			smthMove = SmoothMovement (start, camOrgPos);
			lastMoveRoutine = StartCoroutine (smthMove);
		}

		/// <summary>
		/// Snaps to start, then steps toward end by at most inverseMoveTime * deltaTime per frame;
		/// with moveTime 1 the camera travels 1 unit per second, with 0.5 it travels 2. MoveTowards
		/// lands exactly on end once it is within one step, which ends the loop.
		/// </summary>
		public IEnumerator SmoothMovement(Vector3 start, Vector3 end) {
			thisCam.transform.localPosition = start;

			float sqrRemainingDistance = (thisCam.transform.localPosition - end).sqrMagnitude;

			while (sqrRemainingDistance > float.Epsilon) {
				Vector3 newPostion = Vector3.MoveTowards (thisCam.transform.localPosition, end, inverseMoveTime * Time.deltaTime);
				thisCam.transform.localPosition = newPostion;
				sqrRemainingDistance = (thisCam.transform.localPosition - end).sqrMagnitude;
				yield return null;
			}

			StopCoroutine (lastMoveRoutine);
		}

		bool devBool;
		public float testSize;
		/// <summary>
		/// Each call flips between zoomed out and default size, using testSize as the default.
		/// </summary>
		public void ForVideoMaking() {
			devBool = !devBool;
			SizeChange (devBool, testSize);
		}

		public void SizeChange(bool zoomOut, float camDefaultSize) {
			float targetSize;
			float targetHeight;

			if (zoomOut) {
				// Level is clamped to 0..trunkPoolingSize so the zoom has a ceiling; level 5 with
				// default size 5 gives size 6.5 and lowers the camera 1.75 below its resting
				// height.
				int level = Mathf.Clamp(GameManager.instance.level, 0, GameManager.instance.trunkPoolingSize);
				targetSize = level * 0.3f + camDefaultSize;
				targetHeight = camOrgPos.y - level * 0.35f;
			}
			else {
				targetSize = camDefaultSize;
				targetHeight = camOrgPos.y;
			}

			// Stopping the running zoom matters for zooming in, because a zoom-out still easing
			// would otherwise keep changing the size after the instant reset.
			if (smthCam != null)
				StopCoroutine (smthCam);

			if (zoomOut) {
				smthCam = SmoothSize (targetSize, targetHeight);
				lastCamRoutine = StartCoroutine (smthCam);
			}
			else {
				InstantCamSizeChange (targetSize, targetHeight);
			}



		}

		/// <summary>
		/// Particles are placed at a height equal to the size, then the camera size and height are
		/// set, and the background is resized last because it reads the new orthographic size.
		/// </summary>
		private void InstantCamSizeChange(float targetSize, float targetHeight) {
			// Zooming in always returns to the default size, where the particles take their
			// default widths again (the confetti box 10 wide).
			float sizeRatio = 1f;


			if (confetti.activeSelf) {
				heightVtr = confetti.transform.localPosition;
				heightVtr.y = targetSize;
				confetti.transform.localPosition = heightVtr;
				ParticleSystem ps = confetti.GetComponent<ParticleSystem> ();
				var sh = ps.shape;
				sh.box = new Vector3 (sizeRatio * 10, 1, 1);
			}

			if (bgM.instance != null) {
				heightVtr = bgM.instance.transform.localPosition;
				heightVtr.y = targetSize;
				bgM.instance.transform.localPosition = heightVtr;
				ParticleSystem ps = bgM.instance.GetComponent<ParticleSystem> ();
				var sh = ps.shape;
				sh.radius = sizeRatio * 10;
			}

			thisCam.orthographicSize = targetSize;

			heightVtr = thisCam.transform.localPosition;
			heightVtr.y = targetHeight;
			thisCam.transform.localPosition = heightVtr;

			SetBackGroundSize ();
		}

		/// <summary>
		/// Each frame covers the fraction sizeTime * deltaTime of the remaining gap, so with
		/// sizeTime 1 at 60 fps about 1.7% closes per frame and the change slows near the end. The
		/// loop ends on size alone; height follows with the same factor.
		/// </summary>
		public IEnumerator SmoothSize(float targetSize, float targetHeight) {

			float currentSize = thisCam.orthographicSize;
			float orgSize = thisCam.orthographicSize;

			heightVtr = thisCam.transform.localPosition;
			float currentHeight = heightVtr.y;


			while (Mathf.Abs(targetSize - currentSize) > float.Epsilon) {
				currentSize = Mathf.Lerp (currentSize, targetSize, sizeTime * Time.deltaTime);

				// Ratio to the size when this zoom began: going from 5 to 6.5 gives 1.3, which
				// widens the confetti box and the background particle radius to 13.
				float sizeRatio = currentSize / orgSize;

				thisCam.orthographicSize = currentSize;
				SetBackGroundSize ();

				currentHeight = Mathf.Lerp (currentHeight, targetHeight, sizeTime * Time.deltaTime);
				heightVtr = thisCam.transform.localPosition;
				heightVtr.y = currentHeight;
				thisCam.transform.localPosition = heightVtr;

				if (confetti.activeSelf) {
					heightVtr = confetti.transform.localPosition;
					heightVtr.y = thisCam.orthographicSize;
					confetti.transform.localPosition = heightVtr;
					ParticleSystem ps = confetti.GetComponent<ParticleSystem> ();
					var sh = ps.shape;
					sh.box = new Vector3 (sizeRatio * 10, 1, 1);
				}

				if (bgM.instance != null) {
					heightVtr = bgM.instance.transform.localPosition;
					heightVtr.y = thisCam.orthographicSize;
					bgM.instance.transform.localPosition = heightVtr;
					ParticleSystem ps = bgM.instance.GetComponent<ParticleSystem> ();
					var sh = ps.shape;
					sh.radius = sizeRatio * 10;
				}

				yield return null;
			}
				
			if (lastCamRoutine != null)
				StopCoroutine (lastCamRoutine);

		}

		private void SetBackGroundSize()
		{
			// Orthographic size is half the view height, so size 5 with aspect 0.5625 scales the
			// background to 5.625 by 10 to fill the view.
			float mapSize = thisCam.orthographicSize * 2;

			vtr.y = mapSize;
			vtr.x = mapSize * thisCam.aspect;
			backGround.localScale = vtr;
		}


		/// <summary>
		/// A call during a shake replaces both the power and the remaining time.
		/// </summary>
		public void SetShaking(int power, float time) {
			m_shakingPower = power;
			m_shakingTime = time;
			m_shaking = true;
		}

		bool m_shaking;
		Transform m_transform;
		int m_shakingPower;
		float m_shakingTime;
		bool m_shakingApply;

		public void Update () {
			if (!m_shaking)
				return;

			m_shakingTime -= Time.deltaTime;
			if (m_shakingTime <= 0) {
				m_shaking = false;
				m_transform.localPosition = orgCamPos;
				return;
			}

			// Frames alternate: one offsets the camera, the next puts it back at orgCamPos, so
			// offsets never pile up.
			m_shakingApply = !m_shakingApply;

			if (!m_shakingApply) {
				// Picks one of eight directions, four along an axis and four diagonal; diagonals
				// use the same offset on both axes.
				int dir = Random.Range (0, 8);
				// Integer Range excludes its top, so power 3 gives 0 to 29, which is scaled to 0
				// to 0.29 units.
				float offset = Random.Range (0, m_shakingPower * 10);
				offset /= 100;
				Vector3 shakePos = m_transform.localPosition;

				switch (dir) {
				case 0:
					shakePos.x -= offset;
					shakePos.y -= offset;
					break;
				case 1:
					shakePos.x -= offset;
					break;
				case 2:
					shakePos.x -= offset;
					shakePos.y += offset;
					break;
				case 3:
					shakePos.y -= offset;
					break;
				case 4:
					shakePos.y += offset;
					break;
				case 5:
					shakePos.x += offset;
					shakePos.y += offset;
					break;
				case 6:
					shakePos.x += offset;
					break;
				case 7:
					shakePos.x += offset;
					shakePos.y -= offset;
					break;
				}

				m_transform.localPosition = shakePos;
			}
			else {
				m_transform.localPosition = orgCamPos;
			}
		}
	}

/*
 * Shows a carousel of textures loaded from Resources, one per item, each placed on its matching
 * dummy slot. A short horizontal swipe starting on the game's collider animates every item toward
 * the neighbouring dummy. It then shifts _currentChoice by one and reloads the textures, so the
 * items snap back to their slots showing the next set. Touch input and the swipe animation
 * alternate: m_bTouchActive is false while a swipe plays.
 */
using UnityEngine;

public class StreamingSwipeListeMinigame : AnimatedMinigame {
	public string texturePrefix;
	public int nbTexture;
	public GameObject[] dummies;
	public GameObject[] items;

	private Texture[] texs;
	private int _currentChoice;

	private bool m_bTouchActive;

	//touch and swipe management
	private Vector3 m_touchInitialPosition;
	private float m_touchInitialTime;
	static private readonly float SWIPE_LIMIT_TIME = 0.5f;
	static private readonly int SWIPE_MIN_LENGTH = 10;
	private readonly float SWIPE_DURATION = 0.5f;
	private bool m_bCanBeSwipe;
	private float m_swipeDirection;

	private float m_swipingTime;
	private float m_swipingDuration;
	private int m_swipeToAffect;

	public override void Play() {
		base.Play();
		_currentChoice = 0;
		m_bTouchActive = true;
		texs = new Texture[items.Length];
		ApplyCurrentChoice();
	}

	/// <summary>
	/// Wraps id into 0..nbTexture-1; with nbTexture 5, id -1 gives texturePrefix + "4" and id 6
	/// gives texturePrefix + "1".
	/// </summary>
	protected string GetTextureName(int id) {
		while (id < 0) {
			id += nbTexture;
		}
		for (; id >= nbTexture; id -= nbTexture) {
		}
		return "Textures/" + texturePrefix + id;
	}

	protected void ApplyCurrentChoice() {
		int nbDummies = dummies.Length;
		int i = 0;
		// The first item shows the texture before the current choice, so item i shows choice - 1 +
		// i.
		int c = _currentChoice - 1;

		while (i < nbDummies)
		{
			// Releases the texture previously assigned to this item before its replacement is
			// loaded.
			if (texs[i]) {
				items[i].renderer.material.mainTexture = null;
				Resources.UnloadAsset(texs[i]);
			}
			texs[i] = Resources.Load(GetTextureName(c)) as Texture;
			items[i].renderer.material.mainTexture = texs[i];
			Transform dummy = dummies[i].transform;
			Transform item = items[i].transform;
			item.position = dummy.transform.position;
			item.rotation = dummy.transform.rotation;

			i++;
			c++;
		}
	}

	private bool IsPositionInCollider(Vector3 position, Collider collider ) {
		
		if (collider != null && collider.gameObject.activeSelf) {
			Ray ray = usrCamera.ScreenPointToRay(position);
			
			return Utils.IsRayCast(ray, collider);
		}
		
		return false;
	}

	protected void UpdateTouch () {
		if (Input.GetMouseButtonDown(0)) {
			Vector3 initialPosition = Input.mousePosition;
			m_touchInitialPosition = initialPosition;
			m_touchInitialTime = Time.time;
			m_swipeDirection = 0;
			m_bCanBeSwipe = IsPositionInCollider(initialPosition, collider);
		} else if (Input.GetMouseButtonUp(0)) {
			int swipeToAffect = 0;
			// A release with a tracked direction makes a swipe of one step: rightward gives +1,
			// leftward gives -1.
			if (m_bCanBeSwipe && m_swipeDirection != 0) {
				swipeToAffect = 1;
				if (m_swipeDirection < 0) swipeToAffect = -swipeToAffect;
			}
			if (swipeToAffect != 0) {
				m_bTouchActive = false;
				m_swipeToAffect = swipeToAffect;
				m_swipingTime = SWIPE_DURATION;
				m_swipingDuration = m_swipingTime;
			}
			m_bCanBeSwipe = false;
		} else {
			if (m_bCanBeSwipe) {
				// A swipe must stay under SWIPE_LIMIT_TIME, move more than SWIPE_MIN_LENGTH pixels
				// horizontally and never reverse direction, or it is dropped for this press.
				if (Time.time - m_touchInitialTime > SWIPE_LIMIT_TIME) {
					m_bCanBeSwipe = false;
				} else {
					Vector3 currentTouchPos = Input.mousePosition;
					float d_x = currentTouchPos.x - m_touchInitialPosition.x;
					if ( Mathf.Abs(d_x) > SWIPE_MIN_LENGTH ) {
						if (m_swipeDirection == 0 || (d_x * m_swipeDirection) > 0) {
							m_swipeDirection = d_x;
						} else {
							m_bCanBeSwipe = false;
						}
					} else if (d_x * m_swipeDirection < 0 ) {
						m_bCanBeSwipe = false;
					}
				}
			}
		}
	}

	protected void UpdateSwipe () {
		m_swipingTime -= Time.deltaTime;
		float swipingProgress = Mathf.Clamp01(1 - m_swipingTime / m_swipingDuration);
		
		int nbDummies = items.Length;
		int i = 0;
		int d = m_swipeToAffect;
		while (i < nbDummies) {
			Transform item = items[i].transform;

			// Item i moves toward dummy i + step; an item with no such dummy stays where it is.
			if (d >= 0 && d < nbDummies) {

				Transform nextDummy = dummies[d].transform;
				Transform dummy = dummies[i].transform;
				item.position = Vector3.Lerp (dummy.position, nextDummy.position, swipingProgress);
				item.rotation = Quaternion.Lerp (dummy.rotation, nextDummy.rotation, swipingProgress);
			}

			i++;
			d++;
		}
		
		if (m_swipingTime <= 0) {
			// A rightward step (+1) lowers the choice by one, matching the items having moved one
			// slot up the dummy list.
			_currentChoice -= m_swipeToAffect;
			m_swipeToAffect = 0;
			m_swipingTime = 0;
			ApplyCurrentChoice();
			m_bTouchActive = true;
		}
	}

	public override void Update() {
		base.Update();
		switch (m_state) {
			case MGState.Play : {
				if (m_bTouchActive) {
					UpdateTouch ();
				} else if (m_swipeToAffect != 0) {
					UpdateSwipe ();
				}
				break;
			}
		}
	}
}

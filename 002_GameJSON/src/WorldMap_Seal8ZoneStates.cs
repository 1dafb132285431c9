/*
 * Drives the world-map look of one sealed zone, shown directly as closed or opened or revealed by
 * a timed sequence. SetZoneOpen picks a state from the zone id, a fixed completion floor and the
 * shared counter Game.runtimeData.seal8ZoneOpenedCount, which it raises so that each zone's reveal
 * plays once. The reveal runs as a chain: _Play waits, _Shows fades in the opened sprites, _Masks
 * turns off the covers and _Hides fades out the closed sprites, each step started by the last
 * tween of the one before. _Init sets the static look and is also the starting point of the
 * reveal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMap_Seal8ZoneStates : MonoBehaviour
{
    /// <summary>
    /// Play means the reveal sequence should run; Closed and Opened are shown at once by _Init.
    /// </summary>
    public enum ZoneState
    {
        Play,   // 연출 플레이
        Closed, // 닫힌 상태
        Opened, // 열린 상태
    }

	public tk2dUIMask[] masks;
	public tk2dSprite[] showAtOpens, hideAtOpens;
	public tk2dSprite[] sealItems;

	/// <summary>
	/// Seconds between masks, seconds between hidden sprites and the wait before the reveal.
	/// SetZoneOpen overwrites some per zone and none are reset, so a value set for one zone stays
	/// for later calls.
	/// </summary>
	private float _maskInterval = 0.1f;
	private float _hideInterval = 0.2f;
    private float _playDelay = 1f;

	/// <summary>
	/// Copied from SetZoneOpen; when false the reveal skips fading in the opened sprites and
	/// removing the masks.
	/// </summary>
	private bool _zoneCleared;

	/// <summary>
	/// Starts as Closed; a zone id that no case handles keeps whatever state the previous call
	/// left.
	/// </summary>
	private ZoneState _zoneState = ZoneState.Closed;

	// Use this for initialization
	void Start() {
		// Shows the closed look before any SetZoneOpen call.
		_Init(false);
    }

	public bool SetZoneOpen(int zoneId, bool zoneAvailable, bool zoneCleared)
	{
		// An unavailable zone returns false at once and leaves the current look untouched.
		if (!zoneAvailable) {
			return false;
		}

		bool isPlay = false;

		_zoneCleared = zoneCleared;

		// Each case below compares this with its own fixed floor id to decide whether its zone is
		// the one just completed.
		int SEAL_8_COMPLETE_FLOOR_ID = Common.GetCrucialCompleteFloorForSeal8();

		// Every case follows one pattern with the shared counter: zone 10 expects a count of 0,
		// zone 11 at most 1, and so on up to zone 15 at most 5. With the matching floor for zone
		// 11 and a count of 1, the state is Play and the count becomes 2, so the next call for
		// zone 11 finds 2 and shows Opened. Without a matching floor the zone is Opened and the
		// count is only raised, never lowered.
		switch (zoneId) {
            case 10:
                if (SEAL_8_COMPLETE_FLOOR_ID == 519) {
                    if (Game.runtimeData.seal8ZoneOpenedCount == 0) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    // Set after the check so the reveal for this zone plays only on the first
                    // call.
                    Game.runtimeData.seal8ZoneOpenedCount = 1;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount == 0) {
                        Game.runtimeData.seal8ZoneOpenedCount = 1;
                    }
                }

                // Zone 10 also spaces hidden sprites one second apart; the other cases change only
                // the start delay, and zone 14 the mask spacing too.
                _hideInterval = 1f;
                _playDelay = 1.2f;

                break;
            case 11:
                if (SEAL_8_COMPLETE_FLOOR_ID == 1719) {
                    if (Game.runtimeData.seal8ZoneOpenedCount <= 1) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    Game.runtimeData.seal8ZoneOpenedCount = 2;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount <= 1) {
                        Game.runtimeData.seal8ZoneOpenedCount = 2;
                    }
                }

                _playDelay = 0.5f;

                break;
            case 12:
                if (SEAL_8_COMPLETE_FLOOR_ID == 1728) {
                    if (Game.runtimeData.seal8ZoneOpenedCount <= 2) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    Game.runtimeData.seal8ZoneOpenedCount = 3;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount <= 2) {
                        Game.runtimeData.seal8ZoneOpenedCount = 3;
                    }
                }

                _playDelay = 0f;

                break;
            case 13:
                if (SEAL_8_COMPLETE_FLOOR_ID == 1737) {
                    if (Game.runtimeData.seal8ZoneOpenedCount <= 3) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    Game.runtimeData.seal8ZoneOpenedCount = 4;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount <= 3) {
                        Game.runtimeData.seal8ZoneOpenedCount = 4;
                    }
                }

                _playDelay = 1f;

                break;
            case 14:
                if (SEAL_8_COMPLETE_FLOOR_ID == 1808) {
                    if (Game.runtimeData.seal8ZoneOpenedCount <= 4) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    Game.runtimeData.seal8ZoneOpenedCount = 5;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount <= 4) {
                        Game.runtimeData.seal8ZoneOpenedCount = 5;
                    }
                }

                _maskInterval = 0.2f;
                _playDelay = 1.1f;

                break;
            case 15:
                if (SEAL_8_COMPLETE_FLOOR_ID == 1817) {
                    if (Game.runtimeData.seal8ZoneOpenedCount <= 5) {
                        _zoneState = ZoneState.Play;
                    }
                    else {
                        _zoneState = ZoneState.Opened;
                    }
                    Game.runtimeData.seal8ZoneOpenedCount = 6;
                }
                else if (!zoneAvailable) {
                    _zoneState = ZoneState.Closed;
                }
                else {
                    _zoneState = ZoneState.Opened;

                    if (Game.runtimeData.seal8ZoneOpenedCount <= 5) {
                        Game.runtimeData.seal8ZoneOpenedCount = 6;
                    }
                }

                _playDelay = 0.5f;

                break;
		}

        // Play first applies the closed look with _Init(false) so the reveal animates from closed
        // to open; only this path returns true.
        if (_zoneState == ZoneState.Closed) {
			_Init(false);
		}
		else if (_zoneState == ZoneState.Opened) {
			_Init(true);
        }
		else if (_zoneState == ZoneState.Play) {
			_Init(false);
			// The coroutine runs on later frames, so the true return value reports that the reveal
			// has begun, not that it has ended.
			StartCoroutine("_Play");

			isPlay = true;
		}

		return isPlay;
	}

	private void _Init(bool isOpened)
	{
		// itemsSeal 처리
		if (sealItems != null) {
			// Seal items appear only once floor 1817 is completed, each according to whether the
			// matching story item 71 to 75 is held; before that all are hidden. The length checks
			// let the array hold fewer than five entries.
			if (Game.runtimeData.completedFloorIds.Contains(1817)) {
                if (sealItems.Length >= 1) {
					sealItems[0].GetComponent<Renderer>().enabled  = Common.HasStoryItem( 71 ); //지역 15 본 스토리
				}

				if (sealItems.Length >= 2) {
					sealItems[1].GetComponent<Renderer>().enabled  = Common.HasStoryItem( 72 ); //지역 16 본 스토리
				}

				if (sealItems.Length >= 3) {
					sealItems[2].GetComponent<Renderer>().enabled  = Common.HasStoryItem( 73 ); //지역 17 본 스토리
				}

				if (sealItems.Length >= 4) {
					sealItems[3].GetComponent<Renderer>().enabled  = Common.HasStoryItem( 74 ); //지역 18 본 스토리
				}

				if (sealItems.Length >= 5) {
					sealItems[4].GetComponent<Renderer>().enabled  = Common.HasStoryItem( 75 ); //지역 19 본 스토리
				}
			} else {
                if (sealItems.Length >= 1) {
					sealItems[0].GetComponent<Renderer>().enabled = false; //지역 15 본 스토리
				}

				if (sealItems.Length >= 2) {
					sealItems[1].GetComponent<Renderer>().enabled = false; //지역 16 본 스토리
				}

				if (sealItems.Length >= 3) {
					sealItems[2].GetComponent<Renderer>().enabled = false; //지역 17 본 스토리
				}

				if (sealItems.Length >= 4) {
					sealItems[3].GetComponent<Renderer>().enabled = false; //지역 18 본 스토리
				}

				if (sealItems.Length >= 5) {
					sealItems[4].GetComponent<Renderer>().enabled = false; //지역 19 본 스토리
				}
			}
		}

		// Masks cover the zone while closed and are removed when opened.
		if (masks != null) {
			for (int i = 0; i < masks.Length; i++) {
                masks[i].GetComponent<Renderer>().enabled = !isOpened;
			}
		}

		if (showAtOpens != null) {
			for (int i = 0; i < showAtOpens.Length; i++) {
                // The reveal tweens leave these sprites at other alphas, hidden ones ending at 0,
                // so alpha is reset to 1 for the static look.
                showAtOpens[i].color = new Color(1, 1, 1, 1);
                showAtOpens[i].GetComponent<Renderer>().enabled = isOpened;
			}
		}

		if (hideAtOpens != null) {
			for (int i = 0; i < hideAtOpens.Length; i++) {
				hideAtOpens[i].color = new Color(1, 1, 1, 1);
				hideAtOpens[i].GetComponent<Renderer>().enabled = !isOpened;
			}
		}
	}

	private IEnumerator _Play()
	{
		// Waits the per-zone _playDelay, such as 1.2 seconds for zone 10 or 0 for zone 12, before
		// the chain begins.
		yield return new WaitForSeconds(_playDelay);

		StartCoroutine("_Shows");
	}

    // 오브젝트 보이기
    IEnumerator _Shows()
    {
		// Opened sprites fade in only for a cleared zone; otherwise the chain waits half a second
		// and moves to the masks, leaving those sprites hidden.
		if (showAtOpens != null && _zoneCleared) {
            // With an empty array no tween would ever start _Masks, so it is started here; the
            // loop after the yield then runs zero times.
            if (showAtOpens.Length <= 0) {
				StartCoroutine("_Masks");
                yield return null;
            }

			for (int i = 0; i < showAtOpens.Length; i++) {
				tk2dSprite sp = showAtOpens[i];

				_Show(sp, i);
			}
		}
		else {
			yield return new WaitForSeconds(0.5f);

			StartCoroutine("_Masks");
		}
    }

    void _Show(tk2dSprite sp, int i)
    {
        sp.color = new Color(1, 1, 1, 0);

		// Sprite i starts after 0.2 * i + 0.5 seconds and fades in over 0.7 seconds; with three
		// sprites the last starts at 0.9 s and ends at 1.6 s. All fades share one duration, so the
		// last index ends last and its completion starts _Masks.
		iTween.ValueTo(gameObject, iTween.Hash("delay", 0.2f * i + 0.5f,
                                               "from", 0f, "to", 1f,
                                               "time", 0.7f,
                                               "easetype", iTween.EaseType.linear,
												"oncomplete", (System.Action<object>)((newVal) => {
					if (i == showAtOpens.Length - 1) {
						StartCoroutine("_Masks");
					}
				}),
                                               "onupdate", (System.Action<object>)((newVal) => {
                                                    // The renderer was turned off by _Init(false) and is
                                                    // enabled on the first update, while alpha is still
                                                    // near 0.
                                                    if (!sp.GetComponent<Renderer>().enabled) {
                                                        sp.GetComponent<Renderer>().enabled = true;
                                                    }
                                                    sp.color = new Color(1, 1, 1, (float)newVal);
                                                })
                                            )
        );
    }

	// 가리지막 숨기기
	IEnumerator _Masks()
	{
		// Masks are removed only for a cleared zone; otherwise they stay and the chain goes on to
		// _Hides after half a second.
		if (masks != null && _zoneCleared) {
            // Same guard as in _Shows: with no masks no tween would start _Hides.
            if (masks.Length <= 0) {
				StartCoroutine("_Hides");
                yield return null;
            }

			for (int i = 0; i < masks.Length; i++) {
				tk2dUIMask ms = masks[i];

				_Mask(ms, i);
			}
		}
		else {
			yield return new WaitForSeconds(0.5f);
			StartCoroutine("_Hides");
		}
	}

    void _Mask(tk2dUIMask ms, int i)
    {
		// With time 0 each tween only serves as a timer: mask i turns off after _maskInterval * i
		// seconds, so 0, 0.1, 0.2 and 0.3 s for four masks at the default interval, and the last
		// one starts _Hides.
		iTween.ValueTo(gameObject, iTween.Hash("delay", _maskInterval * i,
                                                "from", 0f, "to", 1f,
                                                "time", 0f,
                                                "easetype", iTween.EaseType.linear,
                                                "oncomplete", (System.Action<object>)((newVal) => {

													ms.GetComponent<Renderer>().enabled = false;

                                                    if (i == masks.Length - 1) {
                                                        StartCoroutine("_Hides");
                                                    }
                                                }),
                                                "onupdate", (System.Action<object>)((newVal) => {
                                                })
		)
		);
    }

	//오브젝트 숨기기
	IEnumerator _Hides()
	{
		// Ends the chain; hidden sprites fade out whether or not the zone is cleared.
		if (hideAtOpens != null) {
			if (hideAtOpens.Length <= 0) {
				yield return null;
			}

			for (int i = 0; i < hideAtOpens.Length; i++) {
				tk2dSprite sp = hideAtOpens[i];

				_Hide(sp, i);
			}
		}
	}

    void _Hide(tk2dSprite sp, int i)
    {
        sp.color = new Color(1, 1, 1, 1);

        // Sprite i waits _hideInterval * i + 0.5 seconds and fades from 1 to 0 over 0.7 seconds;
        // for zone 10, with one second spacing, the second sprite starts at 1.5 s. The empty
        // completion means nothing follows.
        iTween.ValueTo(gameObject, iTween.Hash("delay", _hideInterval * i + 0.5f,
                                               "from", 1f, "to", 0f,
                                               "time", 0.7f,
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", (System.Action<object>)((newVal) => {
                                                }),
                                               "onupdate", (System.Action<object>)((newVal) => {
                                                   // Re-enables the renderer if it is off so the
                                                   // fade-out can be seen; at alpha 0 the renderer
                                                   // stays enabled.
                                                   if (!sp.GetComponent<Renderer>().enabled) {
                                                       sp.GetComponent<Renderer>().enabled = true;
                                                   }
                                                   sp.color = new Color(1, 1, 1, (float)newVal);
                                               })
											)
		);
	}


}

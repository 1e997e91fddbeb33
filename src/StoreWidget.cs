/*
 * Animates the displayed gold and gem counts toward new values with iTween instead of jumping to
 * them. Setting CoinsValue or GemsValue starts a ValueTo tween. Its callbacks, found by name on
 * this object, write the interpolated float back, and the complete callback clears the tweening
 * flag. The getters round that float. Start binds the PropertyBinding fields to the Player
 * instance, and OnEnable snaps both counts to the player's current totals.
 */
using UnityEngine;
using System.Collections;

public class StoreWidget : MonoBehaviour 
{
	public PropertyBinding goldBinding;
	public PropertyBinding gemsBinding;
	public PropertyBinding levelBinding;
	public bool PlaySounds = true;
	private float _coinsValue;
	private float _targetCoinsValue;
	private float _gemsValue;
	private float _targetGemsValue;
	private bool _tweeningCoins;
	private bool _tweeningGems;
	/// <summary>
	/// Seconds of tween per unit of change, then clamped between MinTweenTime and MaxTweenTime.
	/// </summary>
	float tweenSpeed = 0.05f;
	float MaxTweenTime = 2f;
	float MinTweenTime = 0.2f;
	
	public int CoinsValue
	{
		get
		{
			return Mathf.RoundToInt(_coinsValue);
		}
		set
		{
			// Sets are ignored while the tweening flag is on; that flag is raised by the first
			// update callback, not here.
			if ((_coinsValue != value) && !_tweeningCoins)
			{
				_targetCoinsValue = value;
				Hashtable args = new Hashtable();
				args.Add("from", _coinsValue);
				args.Add("to",_targetCoinsValue);		
				
				// Example: going from 100 to 130 takes 0.2 + 30 × 0.05 = 1.7 s, and any change
				// over 36 is capped at 2 s.
				float newTime = MinTweenTime + (Mathf.Abs(_targetCoinsValue - _coinsValue) * tweenSpeed);
				if (newTime > MaxTweenTime) newTime = MaxTweenTime;

				args.Add("time", newTime);
				// iTween calls these handlers by method name, so renaming a handler stops its
				// updates.
				args.Add("onupdate", "OnCoinsValueUpdated");
				args.Add("oncomplete", "OnCoinsValueComplete");
				args.Add("easetype", iTween.EaseType.easeOutQuad);
		
				iTween.ValueTo(gameObject, args);
				
				if (PlaySounds) {}

			}
		}
	}
	
	public int GemsValue
	{
		get
		{
			return Mathf.RoundToInt(_gemsValue);
		}
		set
		{
			if ((_gemsValue != value) && !_tweeningGems)
			{
				_targetGemsValue = value;
				Hashtable args = new Hashtable();
				args.Add("from", _gemsValue);
				args.Add("to", _targetGemsValue);
	
				float newTime = MinTweenTime + (Mathf.Abs(_targetGemsValue - _gemsValue) * tweenSpeed);
				if (newTime > MaxTweenTime) newTime = MaxTweenTime;

				args.Add("time", newTime);
				args.Add("onupdate", "OnGemsValueUpdated");
				args.Add("oncomplete", "OnGemsValueComplete");
				args.Add("easetype", iTween.EaseType.easeOutQuad);
				
				iTween.ValueTo(gameObject, args);
				
				if (PlaySounds) {}
			}
		}
	}

	void OnGemsValueUpdated(float val)
	{
		_gemsValue = val;
		_tweeningGems = true;
	}
		
	void OnCoinsValueUpdated(float val)
	{
		_coinsValue = val;
		_tweeningCoins = true;
	}

	void OnGemsValueComplete()
	{
		if (PlaySounds)
			SoundManager.Instance.StopSFX (true);

		_tweeningGems = false;
	}

	void OnCoinsValueComplete()
	{
		if (PlaySounds)
			SoundManager.Instance.StopSFX (true);

		_tweeningCoins = false;
	}


	void Start() 
	{
		goldBinding.source = new PropertyReference (Player.Instance, "_Gold");
		gemsBinding.source = new PropertyReference (Player.Instance, "_Gems");
		if (levelBinding != null)
			levelBinding.source = new PropertyReference (Player.Instance, "Level");
		iTween.Init (gameObject);
	}

	void OnEnable()
	{
		if (Player.Instance != null)
		{
			// Current and target are both set, so the next change tweens from the player's totals
			// rather than from values held while disabled.
			_coinsValue = Player.Instance.gold;
			_targetCoinsValue = Player.Instance.gold;
			_targetGemsValue = Player.Instance.gems;
			_gemsValue = Player.Instance.gems;
		}
	}
}

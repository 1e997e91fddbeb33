/*
 * Plays the feeding pose while a food item is dragged toward the character. begin raises the
 * feeding bool, resets ProximityToMouth, snaps "OpenMouth" on layer 1 to its start and mutes
 * speech. update scrubs that clip by proximity, turns the head toward the pointer and fades layer
 * 1 in. reason leaves once IsEating clears, trying tired, then starving, then idle.
 */
using UnityEngine;
using DG.Tweening;

public class FeedingState : Prime31.StateKit.SKMecanimState<ModelEventHandler>
{
	private int _feedingParam;
	
	float smoothOpenMouthTime = 0.0f;

	public FeedingState() : base("Feeding.OpenMouth")
	{
		_feedingParam = Animator.StringToHash("FeedingBool");
	}
	
	public override void reason()
	{
		if (!GameModule.CurrentCharacter.IsEating && GameModule.CurrentCharacter.IsTired)
			_machine.changeState<TiredState>();
		else if (!GameModule.CurrentCharacter.IsEating && GameModule.CurrentCharacter.IsStarving)
			_machine.changeState<HungryState>();
		else if (!GameModule.CurrentCharacter.IsEating)
			_machine.changeState<IdleState>();
	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{
		// The ramp grows 3 per second and is clamped to 1: with deltaTime 0.1 it goes 0.3, 0.6,
		// 0.9, 1.0.
		smoothOpenMouthTime += deltaTime * 3.0f;
		smoothOpenMouthTime = Mathf.Clamp01(smoothOpenMouthTime);
		// A zero-length cross-fade at a computed normalized time scrubs the clip by proximity
		// rather than playing it.
		_machine.animator.CrossFade("OpenMouth", 0, 1, _context.ProximityToMouth * smoothOpenMouthTime);
		
		// Track item that is being dropped towards dmouth
		

		float cameraToCharacterDistance = (GameModule.CurrentCharacter.gameObject.transform.position - Camera.main.gameObject.transform.position).z - 0.5f;

    
		Vector2 panos = Input.mousePosition;
		
		// Adding offsetDistance aims at the raised sprite that GameItemDragDrop shows above the
		// finger.
		Vector3 wpp = Camera.main.ScreenToWorldPoint(new Vector3(panos.x, panos.y + GameItemDragDrop.offsetDistance, cameraToCharacterDistance  )); // becasue of offset

		GameModule.CurrentCharacter.LookAt(wpp);

		if (!GameModule.CurrentCharacter.IsFull)
		{
			float t = Mathf.MoveTowards(_machine.animator.GetLayerWeight(1), 1.0f, Time.deltaTime  * 2f);
			_machine.animator.SetLayerWeight(1, t);
		}
	}
	
	public override void begin()
	{
		smoothOpenMouthTime = 0f;

		_machine.animator.SetBool(_feedingParam, true);
		_context.ProximityToMouth = 0;

		_machine.animator.CrossFade("OpenMouth", 0, 1, 0);

		

		_context.character.MuteSpeech = true;
		

	}
	
	public override void end()
	{

		_machine.animator.SetLayerWeight(1, 0);
		_machine.animator.SetBool(_feedingParam, false);

		_context.SetStateImmediatly = false;

		_context.character.MuteSpeech = false;
	}
}

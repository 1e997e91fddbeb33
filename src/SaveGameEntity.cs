/*
 * Save and load contract through a Serialiser, with PreSave, PostLoad and InitDefault hooks.
 */
using UnityEngine;

public interface SaveGameEntity
{
	void PreSave();
	void Save( Serialiser serialiser );
	void Load( Serialiser serialiser );
	void PostLoad();
	void InitDefault();
}

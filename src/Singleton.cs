using UnityEngine;

//-----------------------------------------------------------------------------
// Use Singleton to create a GameObject with Component T attached ( only once! for the whole game )
// The main usage is with the Managers on the Main component 
//-----------------------------------------------------------------------------
using WelteTix;

public class Singleton< T > : MonoBehaviour where T : Singleton< T >    //this long line enforces that only types of the singleton can be passed ( aka nice clean code, these brackets are just for show really)
{
    private static T _mInstance;

    /// <summary>
    /// Unlike AutoCreateSingleton, this never creates an instance. Callers must handle null when
    /// none is in the scene.
    /// </summary>
    protected static Singleton< T > mInstance
    {
        get
        {
            if (!_mInstance)
            {
                //find any pre-created instances in the scene
                T[] tInstances = FindObjectsOfType( typeof( T ) ) as T[];

                // Search results are not cached on failure, so each access without an instance
                // searches the scene again.
                if (tInstances.Length > 0) //found pre-created singletons
                {
                    if (tInstances.Length == 1) // this is how it should peform
                    {

                        _mInstance = tInstances[ 0 ];
                        _mInstance.gameObject.name = "" + typeof( T ).Name;

                        return _mInstance;
                    }
                    else      //else clean up the old instances
                    {
                        Debug.LogError( "You have more than one " + typeof( T ).Name + " in the scene. You only need 1, it's a singleton!" );
                        //all other instances of the singleton are deleted below
                        foreach (T tInstance in tInstances)
                        {
                            // When duplicates are found, every one of them is destroyed and null
                            // is returned from this call.
                            Destroy( tInstance.gameObject );
                        }

                    }
                }

				DebugLog.Info("Singleton does not exist, make sure there is an instance of your singleton in your scene", DebugType.Singleton);
                return null;
            }
            return _mInstance;

        }
        set
        {
            //make sure value passed is of this singleton else (bool)null evaluation
            _mInstance = value as T;
        }
    
    }

}

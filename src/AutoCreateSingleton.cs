using UnityEngine;

//AutoCreate version doesn't require there to be an instance already existing in the scene
//It is useful when you need a singleton that has no display whatsoever e.g. SaveLoad
// using a AutoCreateSingleton means it will be created if it doesn't exist and then can be accessed to carry out functions and save/load

public class AutoCreateSingleton< T > : MonoBehaviour where T : AutoCreateSingleton< T >    //this long line enforces that only types of the singleton can be passed ( aka nice clean code, these brackets are just for show really)
{
    private static T _mInstance;

    /// <summary>
    /// Never returns null. It reuses a single scene instance, or else creates a new GameObject that
    /// persists across scene loads.
    /// </summary>
    protected static AutoCreateSingleton< T > mInstance
    {
        get
        {
            if (!_mInstance)
            {
                //find any pre-created instances in the scene
                T[] tInstances = FindObjectsOfType( typeof( T ) ) as T[];

                // An existing scene instance is adopted as it is and is not marked
                // DontDestroyOnLoad by this code.
                if (tInstances.Length > 0) //found pre-created singletons
                {
                    if (tInstances.Length == 1) // this is how it should peform
                    {

                        _mInstance = tInstances[ 0 ];
                        // Renames the object to the type name so it can be found in the hierarchy.
                        _mInstance.gameObject.name = "" + typeof( T ).Name;

                        return _mInstance;
                    }
                    else      //else clean up the old instances
                    {
                        Debug.LogError( "You have more than one " + typeof( T ).Name + " in the scene. You only need 1, it's a singleton!" );
                        //all other instances of the singleton are deleted below
                        foreach (T tInstance in tInstances)
                        {
                            // When duplicates are found, every one of them is destroyed, and a
                            // fresh instance is then created below.
                            Destroy( tInstance.gameObject );
                        }

                    }
                }

                GameObject gameObj = new GameObject( "" + typeof( T ).Name ); //make a new gameObj to attach this singleton to
                _mInstance = gameObj.AddComponent< T >();  // add this singleton
                DontDestroyOnLoad( gameObj ); //keep the singleton across scene loads

            }
            return _mInstance;

        }
        // A value of another type becomes null through the as cast, and the getter then searches
        // again.
        set
        {
            //make sure value passed is of this singleton else (bool)null evaluation
            _mInstance = value as T;
        }
    
    }

}

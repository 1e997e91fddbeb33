/*
 * Modal shown while the biller isn't ready. On enable it shows the check-connection label and asks
 * SystemModule for a connectivity test. The result comes back as a message: success swaps in the
 * contacting-store label, and failure retries after one second. Update polls the biller each frame
 * and hides the dialog once it reports initialised.
 */
using UnityEngine;
using WelteTix;

public class IAPNotReadyDialog : MonoBehaviour 
{
	public UILabel checkInternetConnectionLabel;
	public UILabel contactingStore;
	
	private void Awake()
	{
		MessageManager.RegisterListener( new Listener( MessageID.OnTestInternetConnectivitySuccess, 	gameObject, "OnInternetConnection" ) );
		MessageManager.RegisterListener( new Listener( MessageID.OnTestInternetConnectivityFailure,		gameObject, "OnNoInternetConnection" ) );
	}
	
	void OnNoInternetConnection()
	{
		DebugLog.Info("IAPNotReady.OnNoInternetConnection",DebugType.IAP);
		NGUITools.SetActive(checkInternetConnectionLabel.gameObject, true);
		NGUITools.SetActive(contactingStore.gameObject, false);
		
		// Invoke finds the method by name, so TestInternetConnection must keep its name; each
		// failure schedules exactly one more test.
		Invoke("TestInternetConnection", 1.0f);
	}
	
	void OnInternetConnection()
	{
		DebugLog.Info("IAPNotReady.OnInternetConnection",DebugType.IAP);
		NGUITools.SetActive(checkInternetConnectionLabel.gameObject, false);
		NGUITools.SetActive(contactingStore.gameObject, true );
	}

	void OnDestroy()
	{
		MessageManager.UnregisterListeners( gameObject );
	}
	
	private void OnEnable()
	{
		DebugLog.Info("IAPNotReady.Enable",DebugType.IAP);

		NGUITools.SetActive(checkInternetConnectionLabel.gameObject, true);
		NGUITools.SetActive(contactingStore.gameObject, false );
		
		TestInternetConnection();
	}
	
	void TestInternetConnection()
	{
		DebugLog.Info("IAPNotReady.TestInternetConnection",DebugType.IAP);
		
		SystemModule.Instance.OnCheckInternetConnection();
	}

	public void OnClose()
	{
		DebugLog.Info("IAPNotReady.OnClose",DebugType.IAP);
		NGUITools.SetActive(gameObject, false);
	}
	
	private void Update()
	{
		if( Unibiller.Initialised )
		{
			DebugLog.Info("IAPNotReady.Update Unibiller now ready, closing",DebugType.IAP);
			OnClose();
		}
	}
}

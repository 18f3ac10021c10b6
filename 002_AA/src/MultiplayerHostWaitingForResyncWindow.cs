/*
 * Holds a waiting screen open for the host: Update checks the network manager every frame and
 * closes the window once the resync is marked complete.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using MiroRix.Network;
using MiroRix.UI;
using I2.Loc;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerHostWaitingForResyncWindow : ProjectRomeWindow
{
	public TextMeshProUGUI progressMessageLbl;
	public SlicedFilledImage progressImg;
	public GameObject errorGrp;
	public TextMeshProUGUI errorLbl;

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		yield return base.ProcessOpen(parameters);
	}

	protected override void Update()
	{
		var gm = GameNetworkManager.instance;
		if (gm.isResyncComplete)
		{
			CloseSelf();
		}
	}

}

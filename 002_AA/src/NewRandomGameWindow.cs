/*
 * Setup screen for a random map. Size and seed live in fields and are mirrored into input fields,
 * and the buttons are wired in Enable and unwired in Disable. rndSeedBtn starts the game, while
 * genSeedBtn rolls a new seed.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class NewRandomGameWindow : ProjectRomeWindow
{
	public Button closeBtn;

	[Header("Size")]
	public Button decSizeBtn;
	public Button incSizeBtn;
	public InputField sizeIpt;

	private int size = 200;

	[Header("Seed")]
	public Button rndSeedBtn;
	public InputField seedLbl;
	public Button genSeedBtn;
	private int seed = 1816113465;

	public Toggle autoPlaceHQTgl;

	protected override void Enable()
	{
		base.Enable();

		closeBtn.onClick.AddListener(DoClose);
		decSizeBtn.onClick.AddListener(DoDecSize);
		incSizeBtn.onClick.AddListener(DoIncSize);
		genSeedBtn.onClick.AddListener(DoGenSeed);
		rndSeedBtn.onClick.AddListener(DoSeedGame);
	}

	protected override void Disable()
	{
		base.Disable();
		closeBtn.onClick.RemoveListener(DoClose);
		decSizeBtn.onClick.RemoveListener(DoDecSize);
		incSizeBtn.onClick.RemoveListener(DoIncSize);
		genSeedBtn.onClick.RemoveListener(DoGenSeed);
		rndSeedBtn.onClick.RemoveListener(DoSeedGame);
	}

	private void DoClose()
	{
		WindowManager.instance.OpenWindow<NewGameWindow>();
	}

	private void DoDecSize()
	{
		// Steps of 20 with a floor of 20; for example, from 30 a decrement gives 10, which is
		// raised to 20. Incrementing has no upper limit.
		size -= 20;
		if (size < 20)
		{
			size = 20;
		}
		RefreshSize();
	}

	private void DoIncSize()
	{
		size += 20;
		RefreshSize();
	}

	private void RefreshSize()
	{
		sizeIpt.text = size.ToString();
	}

	private void DoSeedGame()
	{
		// A typed size or seed that isn't a number keeps the one shown before.
		if (int.TryParse(sizeIpt.text, out int typedSize))
		{
			// A typed size is only raised to 20 and is not snapped to the 20 step, so typing 5
			// gives 20 and typing 35 stays 35.
			size = Mathf.Max(20, typedSize);
		}
		if (int.TryParse(seedLbl.text, out int typedSeed))
		{
			seed = typedSeed;
		}

		var mapGenerationSettings = new MapGenerationSettings { zzz_size = size, seed = seed };
		// sizeType is set only when the size appears in the sizes list; otherwise it keeps its
		// default.
		int sizeIndex = MapGenerationSettings.sizes.IndexOf(size);
		if (sizeIndex > -1)
		{
			mapGenerationSettings.sizeType = (MapGenerationSettings.SizeType)sizeIndex;
		}
		// Exactly one default player spec is added.
		mapGenerationSettings.playerSpecs.Add(new MapGenerationSettings.PlayerSpec());
		CoreManager.instance.PlayRandomGame(mapGenerationSettings, "", true, null);
	}

	private void DoGenSeed()
	{
		// With integer arguments, Random.Range excludes its maximum, so int.MaxValue itself is
		// never rolled.
		seed = UnityEngine.Random.Range(0, int.MaxValue);
		RefreshSeed();
	}

	private void RefreshSeed()
	{
		seedLbl.text = seed.ToString();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		// The input fields are refreshed on every open. The values themselves live in fields, so
		// they carry over between openings of the same component.
		RefreshSize();
		RefreshSeed();
		return base.ProcessOpen(parameters);
	}

}

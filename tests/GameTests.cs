/*
 * Drives the game through text commands sent to Program.Command, then checks what was drawn
 * (GUI.drawn), heard (AudioSource.heard) or left active (GameObject.all), along with the camera
 * controller's fields. The constructor builds mission 1 and keeps CameraController.instance, and
 * the helpers bundle command runs and look up active objects by name. Several tests overwrite
 * static fields such as destroyedBlocks or chanceFrameToLife. They therefore rely on each test
 * getting a fresh build and on the tests running one at a time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One class: the game's state is static, so the tests run one at a time, each on the example's fresh mission.
public class GameTests {
	CameraController game;
	/// <summary>
	/// The controller is read after Build, so it refers to the one present once this mission is
	/// built.
	/// </summary>
	public GameTests() { Program.Build(1); game = CameraController.instance; }

	static void Do(params string[] commands) { foreach (string c in commands) Program.Command(c); }
	/// <summary>
	/// Four clicks step through the briefing. BriefingTypesEachLineThenOpensWeapons shows that the
	/// fourth brings up the help hint and the level music, so tests that call this start with
	/// weapon choice open.
	/// </summary>
	static void Weapons() => Do("click 9 9", "click 9 9", "click 9 9", "click 9 9");
	/// <summary>
	/// Inactive objects are skipped, so counts only include what is still in play.
	/// </summary>
	static List<GameObject> All(string name) => GameObject.all.FindAll(g => g.active && g.name == name);
	/// <summary>
	/// Takes the first match, so it throws when no active object has that name.
	/// </summary>
	static Transform Find(string name) => All(name)[0].transform;
	/// <summary>
	/// Matches by prefix, so a line still being typed can be checked, as with "Des".
	/// </summary>
	static bool Shown(string text) => GUI.drawn.Exists(s => s.StartsWith(text));
	static List<Block> Blocks() => All("House").ConvertAll(g => g.GetComponent<Block>());

	[Fact]
	public void DefaultsAreLoadedOnceAndShared() {
		Defaults d = Defaults.instance;
		Program.Build(2);
		// Building mission 2 keeps the same Defaults object and skin, and still leaves only one
		// attack marker.
		Assert.Same(d, Defaults.instance);
		Assert.Same(d.gameSkin, GUI.skin);
		Assert.Single(All("AttackArea"));
	}

	[Fact]
	public void BriefingTypesEachLineThenOpensWeapons() {
		Assert.True(Shown("Mission 1 - Farm") && Shown("<bossFoto>"));
		Assert.Equal("brifingMusic", AudioSource.heard[0]);
		Do("wait 0.5");
		Assert.True(Shown("Greeting"));
		// "Greeting" has eight letters, and eight alien sounds are expected by the time it shows.
		Assert.Equal(8, AudioSource.heard.FindAll(s => s == "alien").Count);
		Do("click 9 9");
		Assert.True(Shown("Greetings, my General."));
		Do("click 9 9", "wait 0.3");
		Assert.True(Shown("Des") && !Shown("Destroy this city."));
		Do("click 9 9", "click 9 9");
		Assert.True(Shown("Press F1 for help"));
		Assert.Contains("levelMusic", AudioSource.heard);
	}

	[Fact]
	public void WeaponsAreChosenByToggleOrKey() {
		Weapons();
		Assert.True(Shown("100&") && Shown("*[20&] Laser"));
		AudioSource.heard.Clear();
		// The second click on the already chosen toggle adds no further "activate" sound.
		Do("wait 0.1", "click 214 90", "click 214 90");
		Assert.Single(AudioSource.heard, "activate");
		Do("key Alpha2");
		Assert.True(Shown("*[30&] Rocket"));
		Do("click 357 90", "key Alpha5");
		Assert.True(Shown("*[50&] Bomb"));
		// With 25 funds, the 20 Laser stays selectable while the 30 Rocket is greyed.
		game.currency = 25;
		Do("wait 0.1");
		Assert.True(Shown("[20&] Laser @71.5,90") && Shown("[30&] Rocket @214.5,90 (greyed)"));
	}

	[Fact]
	public void ClickOnBlockBuysWeaponThereAndLocksControl() {
		Weapons();
		// Buying the Laser costs 20: 100 becomes 80. A second click within a second spends nothing
		// and locks the cursor. After one second another click takes it to 60.
		Do("click 512 384");
		Assert.Equal(80, game.currency);
		Assert.Equal("(0.0, 1.5, -2.0)", Find("Laser").position.ToString());
		Do("click 512 384");
		Assert.Equal(80, game.currency);
		Assert.True(Shown("<cursorLocked>"));
		Assert.False(Find("AttackArea").renderer.enabled);
		Do("wait 1", "click 512 384");
		Assert.Equal(60, game.currency);
	}

	[Fact]
	public void DestroyedBlocksLeaveFramesAndChainDown() {
		Weapons();
		// One Laser shot destroys two blocks, leaving 16. At three frames per block, as
		// BlockDamageRules also shows, that makes 6 frames.
		Do("click 512 384", "wait 0.5");
		Assert.Equal(2, CameraController.destroyedBlocks);
		Assert.Equal(16, Blocks().Count);
		List<GameObject> frames = All("Frame");
		Assert.Equal(6, frames.Count);
		Assert.Equal("Brick", frames[0].transform.renderer.material.name);
		Assert.Equal(0.6f, frames[0].GetComponent<BoxCollider>().size.x, 3);
		Assert.Contains("crash", AudioSource.heard);
		Assert.Equal("CameraShake", Find("CameraPitch").GetComponent<Animation>().playing);
	}

	[Fact]
	public void FramesLoseTheirRigidbodyOrGoByChanceOrHeight() {
		// With chance 1, all 12 frames from the two shots stay, and they lose their rigidbody
		// after the wait.
		CameraController.chanceFrameToLife = 1;
		Weapons();
		Do("click 512 384", "wait 1.1", "click 512 300", "wait 4");
		Assert.Equal(12, All("Frame").Count);
		Assert.Null(Find("Frame").rigidbody);
		// With chance 0, the frames of a further destroyed block do not stay, so the count remains
		// 12.
		CameraController.chanceFrameToLife = 0;
		Blocks()[0].InputDamage(50);
		Do("wait 4");
		Assert.Equal(12, All("Frame").Count);
	}

	[Fact]
	public void MarkerFollowsTheMouseWithWeaponSize() {
		Weapons();
		// The marker sits at the point under the mouse, and its scale of 0.8 follows the Laser.
		Do("mouse 512 300", "wait 0.3");
		Transform marker = Find("AttackArea");
		Assert.Equal("(0.0, 2.5, 0.0)", marker.position.ToString());
		Assert.Equal(0.8f, marker.localScale.x, 3);
		// With the third weapon and the mouse at the corner, the marker is expected at x 1000 with
		// scale 5.
		Do("key Alpha3", "mouse 0 0", "wait 0.3");
		Assert.Equal(1000, marker.position.x);
		Assert.Equal(5, marker.localScale.x);
	}

	[Fact]
	public void CameraMovesTurnsAndZooms() {
		Do("move 1 0 1", "drag 100 50", "zoom 5");
		Transform cam = game.transform;
		Assert.Equal(5, cam.parent.parent.position.x, 3);
		Assert.Equal(50, cam.parent.parent.localRotation.eulerAngles.y, 1);
		Assert.Equal(70, cam.parent.localRotation.eulerAngles.x, 1);
		Assert.Equal(-15, cam.localPosition.z);
	}

	[Fact]
	public void CameraStaysInItsLimits() {
		Transform cam = game.transform;
		// Pitch is held between 10 and 85 degrees, and zoom between local z -8 and -30. The rig's
		// position is held to (-10, 0, 10) even after a large move.
		Do("drag 0 -500");
		Assert.Equal(10, cam.parent.localRotation.eulerAngles.x, 1);
		Do("drag 0 500", "zoom 50");
		Assert.Equal(85, cam.parent.localRotation.eulerAngles.x, 1);
		Assert.Equal(-8, cam.localPosition.z);
		Do("zoom -50", "move -1 1 3 1");
		Assert.Equal(-30, cam.localPosition.z);
		Assert.Equal("(-10.0, 0.0, 10.0)", cam.parent.parent.position.ToString());
	}

	[Fact]
	public void F1TogglesHelpAndClickOrEscHidesIt() {
		Weapons();
		Do("key F1");
		Assert.True(Shown("<helpBack>"));
		Do("key F1");
		Assert.False(Shown("<helpBack>"));
		Do("key F1", "click 9 9");
		Assert.False(Shown("<helpBack>"));
		Do("key F1", "key Escape");
		Assert.False(Shown("<helpBack>"));
	}

	[Fact]
	public void EscShowsTheScoreSoFarAndReturns() {
		Weapons();
		Do("key Escape", "wait 2");
		Assert.True(Shown("What do you wish, my General?"));
		Do("key Escape");
		Assert.True(Shown("Press F1 for help"));
	}

	[Fact]
	public void ResultsComeWithSkullsOneByOne() {
		Weapons();
		// The third weapon ends the mission. Results appear by 5.2 seconds, and the skulls show
		// one at a time over the next seconds.
		Do("key Alpha3", "click 512 384", "wait 5.2");
		Assert.True(Shown("[Replay]"));
		Do("wait 0.3");
		Assert.Single(GUI.drawn.FindAll(s => s == "<skullWhite>"));
		Do("wait 5");
		Assert.Equal(3, GUI.drawn.FindAll(s => s == "<skullWhite>").Count);
		Assert.Contains("skull", AudioSource.heard);
	}

	[Fact]
	public void ScoreTextAndSkullsFollowTheConditions() {
		Weapons();
		// Each row gives destroyed blocks, funds left, the expected text and the skull count. For
		// example, 4 blocks earn 1 skull with 0 funds left but none with 50. Fewer than 4 blocks
		// means failure.
		foreach ((int blocks, int funds, string text, int skulls) in new[] { (12, 50, "Such", 3), (8, 50, "Good", 2),
				(4, 0, "Well", 1), (4, 50, "What", 0), (3, 0, "We failed", 0) }) {
			CameraController.destroyedBlocks = blocks;
			game.currency = funds;
			Do("key Escape", "wait 5");
			Assert.True(Shown(text));
			Assert.Equal(skulls, GUI.drawn.FindAll(s => s == "<skullWhite>").Count);
			Do("key Escape");
		}
	}

	[Fact]
	public void SpentFundsOrHardConditionBringResultsAfterTheirWait() {
		Weapons();
		game.currency = 20;
		// Spending the last 20 brings results between 0.9 and 1.1 seconds later. With 12 blocks
		// destroyed, they come between 4.9 and 5.1 seconds.
		Do("click 512 700", "wait 0.9");
		Assert.False(Shown("[Replay]"));
		Do("wait 0.2");
		Assert.True(Shown("[Replay]"));
		Program.Build(1);
		Weapons();
		CameraController.destroyedBlocks = 12;
		Do("wait 4.9");
		Assert.False(Shown("[Replay]"));
		Do("wait 0.2");
		Assert.True(Shown("[Replay]"));
	}

	[Fact]
	public void ResultsButtonsLoadLevels() {
		// The three result buttons on row 474 ask for the mission select screen, build index 1 and
		// build index 2.
		Do("key Escape", "click 312 474");
		Assert.Equal("SelectMission", Application.asked);
		Program.Build(1);
		Do("key Escape", "click 512 474");
		Assert.Equal(1, Application.asked);
		Program.Build(1);
		Do("key Escape", "click 712 474");
		Assert.Equal(2, Application.asked);
	}

	[Fact]
	public void DemoOffersTheFullVersionAtMissionFour() {
		// In the demo at mission 4, the next button opens Menu.fullVersionUrl and loads no level.
		Program.Build(4);
		Do("key Escape", "click 712 474");
		Assert.True(Shown("[More levels]"));
		Assert.Null(Application.asked);
		Assert.Equal(Menu.fullVersionUrl, Application.url);
	}

	[Fact]
	public void SoundsPlayMusicInterfaceAndEffects() {
		Weapons();
		AudioSource music = Find("Music").GetComponent<AudioSource>();
		Assert.True(music.loop);
		Assert.Equal("levelMusic", music.clip.name);
		Assert.Single(All("Music"));
		// The effect is placed at the given point with its delay and priority, and it is gone
		// after 1.6 seconds.
		SoundMaster.PlayEffectAfter(0.5f, new AudioClip { name = "boom" }, new Vector3(1, 2, 3), 7);
		AudioSource effect = Find("Effect").GetComponent<AudioSource>();
		Assert.Equal("(1.0, 2.0, 3.0)", effect.transform.position.ToString());
		Assert.Equal(0.5f, effect.delay);
		Assert.Equal(7, effect.priority);
		Do("wait 1.6");
		Assert.Empty(All("Effect"));
	}

	[Fact]
	public void AttackPositionAndRefusals() {
		Weapons();
		Do("click 512 700");
		Assert.Equal("(0.0, 1.0, -9.0)", Find("Laser").position.ToString());
		// No purchase happens while help is open or when clicking after the view is dragged, so
		// funds stay at 80.
		Do("wait 1.1", "key F1", "click 512 384", "drag 0 300", "click 400 150");
		Assert.Equal(80, game.currency);
		game.currency = 10;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		// With 10 funds, the click is refused with a console message and nothing is spent.
		Do("click 512 384");
		Assert.Contains("Not anougth funds.", log.ToString());
		Assert.Equal(10, game.currency);
	}

	[Fact]
	public void BlockDamageRules() {
		List<Block> blocks = Blocks();
		Block top = blocks[2], unimportant = blocks[blocks.Count - 1];
		// With explosionPower 0, the top block takes three hits of 30 and is destroyed alone,
		// while the block below survives.
		top.explosionPower = 0;
		top.InputDamage(30);
		Assert.True(top.collider.enabled);
		top.InputDamage(30);
		top.InputDamage(30);
		Do("wait 0.1");
		Assert.False(top);
		Assert.True(blocks[1]);
		Assert.Equal(1, CameraController.destroyedBlocks);
		Assert.Equal(3, All("Frame").Count);
		// This block raises the frame count from 3 to 9 without adding to destroyedBlocks.
		unimportant.InputDamage(50, 50, Vector3.up, 1);
		Do("wait 0.5");
		Assert.Equal(1, CameraController.destroyedBlocks);
		Assert.Equal(9, All("Frame").Count);
	}

	[Fact]
	public void SmallScriptsAnimateMoveAndVanish() {
		// The flag's wave starts with a time and speed other than the defaults.
		AnimationState wave = Find("Flag").animation["Wave"];
		Assert.NotEqual(0, wave.time);
		Assert.NotEqual(1, wave.speed);
		Do("wait 2.5");
		Assert.Equal("(0.0, 22.5, -15.0)", Find("Mothership").position.ToString());
		Weapons();
		// Smoke from a shot lasts between 0.9 and 1.1 seconds.
		Do("click 512 384", "wait 0.9");
		Assert.Equal(2, All("Smoke").Count);
		Do("wait 0.2");
		Assert.Empty(All("Smoke"));
	}
}

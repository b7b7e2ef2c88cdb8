/*
 * xUnit tests that build each scene through Host.Build and check the scripts frame by frame at 60
 * frames a second. The engine's lists, Time, the approval ratings and Console are all static, so
 * Load resets the seed, the time and the ratings before building, and the tests run one at a time.
 * RunUntil and Run advance frames; InCone and FirstMinigame set up a crowd in the cone or a chosen
 * first minigame. Some tests redirect Console to catch the lines printed for sounds or errors.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	const float frame = 1 / 60f;

	static void Load (string scene, int seed = 1) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		UnityEngine.Random.InitState(seed);
		// Engine.Load leaves Time.time as it is, so each test restarts the clock itself.
		Time.time = 0;
		// The ratings are statics that outlive scene loads, so each test starts them from 70.
		ApprovalRatings.blueShirtRating = ApprovalRatings.yellowShirtRating = ApprovalRatings.redShirtRating = 70;
		Engine.build = Host.Build;
		Engine.Load(scene);
		Engine.Frame(frame);
	}

	static bool RunUntil (Func<bool> done, float seconds) {
		// Checks done before each frame and runs at most ceil(seconds * 60) frames: 0.55 s gives
		// 33 frames.
		for (int i = 0; i < seconds * 60 && !done(); i++) {
			Engine.Frame(frame);
		}
		return done();
	}

	static void Run (float seconds) {
		RunUntil(() => false, seconds);
	}

	static T Get<T> (string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	static int Yaw (Transform t) {
		// Rounding can give 360 for an angle just under it (359.9999), and % 360 turns that into
		// 0.
		return Mathf.RoundToInt(t.localRotation.eulerAngles.y) % 360;
	}

	static int[] Ratings () {
		// The order is red, blue, yellow, which is the column order of the change tables below.
		return new[] { ApprovalRatings.redShirtRating, ApprovalRatings.blueShirtRating, ApprovalRatings.yellowShirtRating };
	}

	/// <summary>
	/// Loads the world with the car and the decay stopped and puts crowd members of these colours
	/// into the cone.
	/// </summary>
	static GameObject[] InCone (params string[] colours) {
		Load("world");
		Get<CarMove>("Car").enabled = false;
		Get<ApprovalRatings>("Ratings").enabled = false;
		GameObject[] prefabs = Get<SpawnCrowd>("LeftSpawn").i_spawnObjects;
		// Copies placed at the cone's position stay in the scene; the following frame lets
		// Triggers report them as entering.
		GameObject[] members = colours.Select(c => UnityEngine.Object.Instantiate(prefabs.First(p => p.tag == c), GameObject.Find("Cone").transform.position, Quaternion.identity)).ToArray();
		Engine.Frame(frame);
		return members;
	}

	/// <summary>
	/// Loads the world with this seed and the next ones until the first minigame it offers shows
	/// this picture, and returns that seed.
	/// </summary>
	static int FirstMinigame (string picture, int seed = 0) {
		// It does not stop until some seed matches, and it fails at once if no minigame appears
		// within 60 s.
		for (; ; seed++) {
			Load("world", seed);
			Assert.True(RunUntil(() => Host.Pictures().Length > 0, 60));
			if (Host.Pictures()[0] == picture) {
				return seed;
			}
		}
	}

	[Fact]
	public void MenuPlayButtonLoadsTutorial () {
		Load("Menu");
		Get<Button>("PlayButton").onClick.Invoke();
		Engine.Frame(frame);
		Assert.Equal("Tutorial", Engine.scene);
	}

	[Fact]
	public void TutorialPlayButtonLoadsWorld () {
		Load("Tutorial");
		Get<Button>("PlayButton").onClick.Invoke();
		Engine.Frame(frame);
		Assert.Equal("world", Engine.scene);
	}

	[Fact]
	public void DemoSliderFollowsTime () {
		Load("Tutorial");
		Run(1.3f);
		Assert.Equal((Mathf.Sin(Time.time) + 1) / 2, Get<Slider>("Slider").value, 5);
	}

	[Fact]
	public void SpawnersAreEnabledAtWorldStartAndPopulate () {
		Load("world");
		SpawnCrowd[] spawners = GameObject.FindGameObjectsWithTag("LeftSpawn").Concat(GameObject.FindGameObjectsWithTag("RightSpawn")).Select(s => s.GetComponent<SpawnCrowd>()).ToArray();
		Assert.Equal(4, spawners.Length);
		Assert.All(spawners, s => Assert.True(s.enabled));
		Engine.Frame(frame);
		// After one more frame, the four spawners of 10 give 40 members.
		Assert.Equal(spawners.Sum(s => s.i_spawnAmount), Host.Crowd());
	}

	[Fact]
	public void CrowdStandsInsideEachSpawnerFacingTheStreet () {
		Load("world");
		Engine.Frame(frame);
		GameObject[] members = new[] { "Red", "Blue", "Yellow" }.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();
		foreach (string side in new[] { "LeftSpawn", "RightSpawn" }) {
			foreach (GameObject spawner in GameObject.FindGameObjectsWithTag(side)) {
				SpawnCrowd spawn = spawner.GetComponent<SpawnCrowd>();
				Bounds box = spawner.GetComponent<Collider>().bounds;
				// The box is shrunk by spawnOffset on each side: for the left spawner at z 540
				// that is x from -10 to -6 and z from 451 to 629.
				GameObject[] inside = members.Where(m => m.transform.position.x >= box.min.x + spawn.spawnOffset && m.transform.position.x <= box.max.x - spawn.spawnOffset
					&& m.transform.position.z >= box.min.z + spawn.spawnOffset && m.transform.position.z <= box.max.z - spawn.spawnOffset).ToArray();
				Assert.Equal(spawn.i_spawnAmount, inside.Length);
				// Left members face +x and right members face -x, both towards the street at x =
				// 0.
				Vector3 facing = side == "LeftSpawn" ? spawner.transform.right : -spawner.transform.right;
				Assert.All(inside, m => Assert.True((m.transform.rotation * new Vector3(0, 0, 1) - facing).magnitude < 0.001f));
			}
		}
	}

	[Fact]
	public void PopulateAgainDoesNothingUntilDepopulate () {
		Load("world");
		Engine.Frame(frame);
		SpawnCrowd spawn = Get<SpawnCrowd>("LeftSpawn");
		int crowd = Host.Crowd();
		spawn.populate();
		Assert.Equal(crowd, Host.Crowd());
		spawn.depopulate();
		spawn.populate();
		Assert.Equal(crowd + spawn.i_spawnAmount, Host.Crowd());
	}

	[Fact]
	public void KeysPlayAndRecordGestures () {
		Load("world");
		Animator anim = Get<Animator>("Camera");
		string[] states = { "PoliteWave", "Peace", "Wave", "Swat" };
		for (int k = 0; k < 4; k++) {
			// KeyCode.Alpha1 + k steps through keys 1 to 4; Run(0.55f) outlasts the 0.5 s cooldown
			// set by the host.
			Engine.Frame(frame, KeyCode.Alpha1 + k);
			Assert.Equal(states[k], anim.state);
			Assert.Equal(k, AnimController.getLastAnim());
			Run(0.55f);
			Assert.Equal("IdleHand", anim.state);
		}
	}

	[Fact]
	public void KeyDuringCooldownIsIgnored () {
		Load("world");
		Engine.Frame(frame, KeyCode.Alpha1);
		// With the key's own frame, 0.4 s still falls inside the 0.5 s cooldown, so key 3 is
		// dropped.
		Run(0.4f);
		Engine.Frame(frame, KeyCode.Alpha3);
		Assert.Equal("PoliteWave", Get<Animator>("Camera").state);
		Assert.Equal(0, AnimController.getLastAnim());
	}

	[Fact]
	public void LikedGestureCheersAndScores () {
		GameObject red = InCone("Red")[0];
		StringWriter output = new StringWriter();
		// Console is not restored afterwards; later tests set their own writers where they read
		// them.
		Console.SetOut(output);
		int before = ApprovalRatings.redShirtRating;
		Engine.Frame(frame, KeyCode.Alpha1);
		Assert.Equal(before + Get<ConeOfInfluence>("Cone").input_addScore, ApprovalRatings.redShirtRating);
		Assert.True(red.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Equal("Pleased", red.GetComponentInChildren<ParticleSystemRenderer>().material.name);
		Assert.Contains("(sound)", output.ToString());
	}

	[Fact]
	public void EachColourLikesOneGestureAndDislikesAnother () {
		GameObject[] members = InCone("Red", "Blue", "Yellow");
		ConeOfInfluence cone = Get<ConeOfInfluence>("Cone");
		int add = cone.input_addScore, sub = -cone.input_subScore;
		// One row per key and one column per colour in Ratings order; with add 5 and sub -3, key 1
		// gives red +5, blue -3 and yellow 0, and key 4 changes nothing.
		int[][] changes = { new[] { add, sub, 0 }, new[] { 0, add, sub }, new[] { sub, 0, add }, new[] { 0, 0, 0 } };
		for (int k = 0; k < 4; k++) {
			int[] before = Ratings();
			Engine.Frame(frame, KeyCode.Alpha1 + k);
			Assert.Equal(changes[k], Ratings().Zip(before, (now, was) => now - was));
			if (k == 0) {
				Assert.Equal("Displeased", members[1].GetComponentInChildren<ParticleSystemRenderer>().material.name);
			}
			Run(0.55f);
		}
	}

	[Fact]
	public void OnlyMembersInsideTheConeCountAfterLeavingOutOfOrder () {
		GameObject[] members = InCone("Red", "Blue");
		// Blue, which entered after red, now leaves first; its exit must leave red still counted.
		members[1].transform.position = new Vector3(0, 0, 0);
		Engine.Frame(frame);
		int[] before = Ratings();
		Engine.Frame(frame, KeyCode.Alpha1);
		Assert.Equal(new[] { Get<ConeOfInfluence>("Cone").input_addScore, 0, 0 }, Ratings().Zip(before, (now, was) => now - was));
	}

	[Fact]
	public void BarsShowRatingsThatDecayEveryTwoSeconds () {
		Load("world");
		// A rating of 69 sets the bar's x scale to 0.69.
		Assert.Equal("69%", Get<Text>("BluePercent").text);
		Assert.Equal(0.69f, GameObject.Find("Blue").transform.localScale.x, 4);
		Run(2.1f);
		Assert.Equal(new[] { "68%", "68%", "68%" }, new[] { "Blue", "Yellow", "Red" }.Select(bar => Get<Text>(bar + "Percent").text));
		Assert.Equal(0.68f, GameObject.Find("Red").transform.localScale.x, 4);
	}

	[Fact]
	public void DecayKeepsRatingsInRangeAndZeroEndsTheGame () {
		Load("world");
		ApprovalRatings.redShirtRating = 150;
		ApprovalRatings.yellowShirtRating = 1;
		Run(2.1f);
		// Red falls from 150 to 149 and is held at 100; blue goes 69 to 68; yellow reaches 0, but
		// the scene changes only at the next decay.
		Assert.Equal(new[] { 100, 68, 0 }, Ratings());
		Assert.Equal("world", Engine.scene);
		Run(2.1f);
		Assert.Equal("EndGame", Engine.scene);
	}

	[Fact]
	public void CarWaitsTurnsInStepsWaitsAndDrivesOn () {
		Load("world");
		Get<Minigames>("Canvas").enabled = false;
		Transform car = GameObject.Find("Car").transform;
		// 400 ahead of the start at speed 40, which is about 10 s, within the 15 s allowed.
		Vector3 waypoint = new Vector3(0, 2, 829.6f);
		Assert.True(RunUntil(() => (car.position - waypoint).magnitude < 0.001f, 15));
		float arrived = Time.time;
		Assert.True(RunUntil(() => Yaw(car) != 0, 2));
		Assert.InRange(Time.time - arrived, 0.95f, 1.1f);
		// The turn goes in steps of 9 degrees, one a frame: 9 after the first and 90 after nine
		// more.
		Assert.Equal(9, Yaw(car));
		Run(9 * frame);
		Assert.Equal(90, Yaw(car));
		float turned = Time.time;
		Assert.True(RunUntil(() => car.position.x > 0, 2));
		Assert.InRange(Time.time - turned, 0.95f, 1.1f);
	}

	[Fact]
	public void CarTurnsLeftAtOneAndSixAndRestsAtTheLastWaypoint () {
		StringWriter errors = new StringWriter();
		// Engine writes script exceptions to Console.Error, so an empty log means that no script
		// threw.
		Console.SetError(errors);
		Load("world");
		Get<Minigames>("Canvas").enabled = false;
		Transform car = GameObject.Find("Car").transform;
		Vector3 last = car.position;
		var headings = new System.Collections.Generic.List<int> { 0 };
		for (int i = 0; i < 120 * 60; i++) {
			Engine.Frame(frame);
			// A heading is recorded only on a frame where the car moved, so a turn made while
			// standing still is logged once the car drives off.
			if ((car.position - last).magnitude > 0 && Yaw(car) != headings.Last()) {
				headings.Add(Yaw(car));
			}
			last = car.position;
		}
		Assert.Equal(new[] { 0, 90, 0, 90, 180, 270, 0, 270 }, headings);
		Assert.True((car.position - new Vector3(0, 2, 829.6f)).magnitude < 0.001f);
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void CameraSwingsBetweenSides () {
		Load("world");
		Transform cam = GameObject.Find("Camera").transform;
		// The camera starts facing 270 degrees; a right swing reaches 90 within 0.5 s.
		Assert.Equal(270, Yaw(cam));
		Engine.Frame(frame, KeyCode.None, 1);
		Run(0.5f);
		Assert.Equal(90, Yaw(cam));
		Engine.Frame(frame, KeyCode.None, -1);
		Run(0.5f);
		Assert.Equal(270, Yaw(cam));
	}

	[Fact]
	public void CameraIgnoresInputDuringSwingAndTowardsItsSide () {
		Load("world");
		Transform cam = GameObject.Find("Camera").transform;
		Engine.Frame(frame, KeyCode.None, -1);
		Run(0.5f);
		Assert.Equal(270, Yaw(cam));
		// The opposite input, given on the very next frame, arrives mid-swing and is ignored.
		Engine.Frame(frame, KeyCode.None, 1);
		Engine.Frame(frame, KeyCode.None, -1);
		Run(0.5f);
		Assert.Equal(90, Yaw(cam));
	}

	[Fact]
	public void FlyShowsWithItsTextAndKeyFourSwatsIt () {
		FirstMinigame("FlyStart(Clone)");
		Assert.Equal(new[] { "FlyStart(Clone)", "FlyText(Clone)" }, Host.Pictures());
		Engine.Frame(frame, KeyCode.Alpha4);
		Assert.Empty(Host.Pictures());
	}

	[Fact]
	public void BulletEndsTheGameUnlessDeflected () {
		FirstMinigame("BulletStart(Clone)");
		// Left unanswered for 4.1 s, the bullet ends the game.
		Run(4.1f);
		Assert.Equal("EndGame", Engine.scene);
		FirstMinigame("BulletStart(Clone)");
		Engine.Frame(frame, KeyCode.Alpha4);
		Assert.Empty(Host.Pictures());
		Run(4.1f);
		Assert.Equal("world", Engine.scene);
	}

	[Fact]
	public void KissedBabyShowsCompletedForTwoSeconds () {
		FirstMinigame("BabyStart(Clone)");
		Engine.Frame(frame, KeyCode.Alpha4);
		Assert.Equal(new[] { "BabyComplete(Clone)" }, Host.Pictures());
		Run(1.9f);
		Assert.Equal(new[] { "BabyComplete(Clone)" }, Host.Pictures());
		Run(0.2f);
		Assert.Empty(Host.Pictures());
	}

	/// <summary>
	/// Answers the minigame at once and finds a seed whose next minigame starts before the first
	/// one's time is up and late enough that its own time is not.
	/// </summary>
	[Theory]
	[InlineData("BabyStart(Clone)", 6)]
	[InlineData("BulletStart(Clone)", 4)]
	[InlineData("FlyStart(Clone)", 6)]
	public void AnsweredMinigameLeavesTheNextOneAlone (string picture, float time) {
		// Any picture ending in "Start(Clone)" means a minigame is showing.
		Func<bool> next = () => Host.Pictures().Any(p => p.EndsWith("Start(Clone)"));
		float end;
		for (int seed = FirstMinigame(picture); ; seed = FirstMinigame(picture, seed + 1)) {
			// The moment when the answered minigame's own time would run out.
			end = Time.time + time;
			Engine.Frame(frame, KeyCode.Alpha4);
			// Keeps a seed only if the next minigame appears between time - 3.5 and time - 0.2 s
			// after the answer; for the bullet (time 4) that is 0.5 s to 3.8 s, so it is still
			// showing when the answered one's time ends.
			if (!RunUntil(next, time - 3.5f) && RunUntil(next, 3.3f)) {
				break;
			}
		}
		string[] shown = Host.Pictures();
		// Runs to 0.1 s past that end, so an expired timer of the answered game would show up as a
		// lost scene or a removed picture.
		Run(end + 0.1f - Time.time);
		Assert.Equal("world", Engine.scene);
		Assert.Equal(shown, Host.Pictures());
	}

	[Fact]
	public void MinigamesGoOnBeingOfferedAndBabyAndFlyGoWithoutPenalty () {
		Load("world");
		// Ratings decay is stopped so that 20 rounds cannot end the game through ratings alone.
		Get<ApprovalRatings>("Ratings").enabled = false;
		for (int round = 0; round < 20; round++) {
			Assert.True(RunUntil(() => Host.Pictures().Length > 0, 30));
			if (Host.Pictures().Contains("BulletStart(Clone)")) {
				// The bullet alone is answered, since left alone it ends the game; baby and fly
				// must leave by themselves.
				Engine.Frame(frame, KeyCode.Alpha4);
			}
			Assert.True(RunUntil(() => Host.Pictures().Length == 0, 6.1f));
		}
		Assert.Equal("world", Engine.scene);
	}

	[Fact]
	public void FpsLabelReadsSmoothedFrameTime () {
		Load("world");
		for (int i = 0; i < 100; i++) {
			Engine.Frame(0.02f);
		}
		Engine.Frame(0.03f);
		// After 20 ms frames a single 30 ms frame must read as 21.0 ms, and 1000 / 21 ≈ 47.6 shows
		// as 48 fps.
		Assert.Equal("21.0 ms (48 fps)", GUI.labels.Single());
	}
}

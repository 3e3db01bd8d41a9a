/*
 * Runs a segway round. Start builds a random track and fills the clock. Each frame, once the game
 * is started, unpaused, tilted correctly and past the countdown, Update switches dust particles,
 * counts the clock down after the first arc, adds up on-road and off-road distance into points,
 * and ends the game once time is out and the rider has stopped. PlayerWentThroughArc is called for
 * each arc passed. It extends the track so arcs stay at least three ahead, refills time by how
 * much of the last stretch was on road, and rewards perfect rides. It reads isOnRoad,
 * goingWrongWay and velocity from SegwayPlayerController and tells it to start, cut its motor or
 * disable.
 */
using System;
using UnityEngine;

public class SegwayControl : MiniGameControl {

	public static SegwayControl Instance;
	
	[InspectorNote("Game Settings",NoteColor.yellow)]
	public bool __settings;
	public Separator _time;
	/// <summary>
	/// bomMaxTime is the full clock. Each arc after the first lowers it by bomTimeDecr while it is
	/// above bomTimeMin, so with defaults it goes 25, 24, … and stops at 13.
	/// </summary>
	public float bomMaxTime = 25f, bomTimeMin = 13f, bomTimeDecr = 1f;
	public Separator _points;
	/// <summary>
	/// Off-road distance earns half the on-road rate with these defaults.
	/// </summary>
	public float distPointFrac = .25f, offroadDistPointsFrac = .125f;
	public float pointsPerDistanceMultiplier = 1f;

	[InspectorNote("Scene Object References",NoteColor.green)]
	public bool __sceneObject;
	public SegwayPlayerController segwayPlayerController;
	public Transform SegwayParent;
	public ParticleSystem offroadParticlesLeft,offroadParticlesRight, onroadParticlesLeft, onroadParticlesRight;
	public Animator bearSpriteAnimator, jacketSpriteAnimator, helmetSpriteAnimtor;

	TrackControl trackCtrl;

	/// <summary>
	/// Only counts down after the first arc, and is refilled at each later arc.
	/// </summary>
	float timeLeft;
	int arcsPassed;

	Vector3 lastPos;
	/// <summary>
	/// dist and offroadDist are whole-run totals for the score; the ThisTrack pair is reset at
	/// every arc and feeds the refill and the perfect-ride check.
	/// </summary>
	float dist, offroadDist, offroadDistThisTrack, onRoadDistThisTrack;
	int perfectRides;

	int points;

	bool hasGoneThroughFirstArc;
	bool didShowTutorialIntro;


    public override void Awake() {

        base.Awake();

        Instance = this;

        this.guiCtrl = GetComponent<MiniGameGUIControl>();

        this.trackCtrl = GetComponent<TrackControl>();

		AchievementsManager.NewSession();
    }

	void Start () {
		trackCtrl.MakeRandomTrack();
		timeLeft = this.bomMaxTime;
	}
	
	void Update () {
		if(!gameStarted || this.gamePaused || gameEnded) return;

		if(!correctTiltAchieved) 
			return;

        if(!didShowTutorialIntro) {
            if (MiniGameControl.ShowTutorial) {
                TutorialController.Instance.StartTutorial(0, 3);
            }
            didShowTutorialIntro = true;
        }

		// Particle system
		if(segwayPlayerController.isOnRoad)
		{
			offroadParticlesLeft.Stop();
			offroadParticlesRight.Stop();
			if(!onroadParticlesLeft.isPlaying)
			{
				onroadParticlesLeft.Play();
				onroadParticlesRight.Play();
			}
		}
		else
		{
			onroadParticlesLeft.Stop();
			onroadParticlesRight.Stop();
			if(!offroadParticlesLeft.isPlaying)
			{
				offroadParticlesLeft.Play();
				offroadParticlesRight.Play();
			}
		}
		if(segwayPlayerController.rigidbodyref.velocity.magnitude < 5)
		{
			onroadParticlesLeft.Stop();
			onroadParticlesRight.Stop();
			offroadParticlesLeft.Stop();
			offroadParticlesRight.Stop();
		}
		
		// While the countdown runs, the frame ends here; once CountdownToStart returns true the
		// player controller is switched on and the same frame continues.
		if(!gameCountdownOver)
			if(gameCountdownOver != CountdownToStart())
				segwayPlayerController.on = true;
			else
				return;

		if(hasGoneThroughFirstArc) timeLeft -= Time.deltaTime;
		// At timeout the motor is cut first so the segway coasts. The game only ends once IsMoving
		// is false, so distance covered while coasting still scores.
		if(timeLeft < 0) {
			if(segwayPlayerController.IsMoving()) {
				segwayPlayerController.EnableMotor(false);
			} else {
				segwayPlayerController.Enabled(false);
				guiCtrl.UpdateProgressBar(timeLeft/bomMaxTime);
				GameEnded(points, perfectRides);
				return;
			}
		}

		// Movement made while flagged as going the wrong way earns nothing; lastPos is from the
		// previous frame.
		if(!segwayPlayerController.goingWrongWay) {
			if(segwayPlayerController.isOnRoad) {
				dist += Vector3.Distance(this.lastPos, SegwayParent.position);
				onRoadDistThisTrack += Vector3.Distance(this.lastPos, SegwayParent.position);
			} else {
				offroadDist += Vector3.Distance(this.lastPos, SegwayParent.position);
				offroadDistThisTrack += Vector3.Distance(this.lastPos, SegwayParent.position);
			}
		}

		// Before the first arc the counters are wiped every frame, while lastPos still updates, so
		// scoring starts at that arc.
		if(!hasGoneThroughFirstArc) {
			dist = 0;
			offroadDist = 0;
			offroadDistThisTrack = 0;
			onRoadDistThisTrack = 0;
		}

		// Example with defaults: dist 100 and offroadDist 40 give (100*.25 + 40*.125) * 1 = 30
		// points.
		points = (int) ( (dist * this.distPointFrac + offroadDist * this.offroadDistPointsFrac) * this.pointsPerDistanceMultiplier );

		guiCtrl.UpdateProgressBar(timeLeft/this.bomMaxTime);
		guiCtrl.UpdateScore(points);

		lastPos = SegwayParent.position;

        // GetBallRollerDistance keeps its own last position, separate from lastPos, and feeds
        // achievements even before the first arc.
        float dif = segwayPlayerController.GetBallRollerDistance();
		AchievementsManager.SegwayDriveIncrement(dif);
		if(!segwayPlayerController.isOnRoad)
			AchievementsManager.SegwayOffroadIncrement(dif);
	}

	public void PlayerWentThroughArc(int arcID) {

		// percToGo is the on-road share of the stretch since the last arc: 80 on road and 20 off
		// road give 1 - 20/80 = .75. If off-road is at least on-road, including both zero, it
		// stays 0.
		float percToGo = 0;
		if(this.offroadDistThisTrack < this.onRoadDistThisTrack) {
			percToGo = 1 - this.offroadDistThisTrack / this.onRoadDistThisTrack;
		}

		// The first arc only starts the clock and extends the track; there is no refill or
		// perfect-ride check.
		if(this.arcsPassed == 0) {
			this.hasGoneThroughFirstArc = true;
			arcsPassed ++;
			int nextArcID = trackCtrl.InsertNextTile();
			
			// Tiles are inserted until the returned arc id is at least three past the arc just
			// passed.
			while(nextArcID - arcID < 3) {
				nextArcID = trackCtrl.InsertNextTile();
			}

			audioCtrl.Play("CheckpointPassed" + UnityEngine.Random.Range(1,4), false, 1f, true, 1f);



			this.offroadDistThisTrack = 0;
			this.onRoadDistThisTrack = 0;

			if (MiniGameControl.ShowTutorial) {
				TutorialController.Instance.TutorialTimers.Add(Timer.DelayedExecute(() => {
					TutorialController.Instance.StartTutorial(3, -1);
				}, .2f, false));
			}

			return;
		} else {

			// Decrement time.
			arcsPassed ++;
			
			if(this.bomMaxTime > this.bomTimeMin)
				this.bomMaxTime -= this.bomTimeDecr;

			// The refill is 30% of the clock plus 70% scaled by percToGo: 24 * .3 + 24 * .7 * .75
			// = 19.8. It never lowers timeLeft, and it is then capped at the reduced bomMaxTime.
			var newTimeLeft = this.bomMaxTime *.3f + this.bomMaxTime * .7f * percToGo;

			timeLeft = newTimeLeft > this.timeLeft ? newTimeLeft : this.timeLeft;


			// The motor is re-enabled so an arc reached while coasting after timeout revives the
			// run.
			segwayPlayerController.EnableMotor(true);
			
			if(timeLeft > bomMaxTime) timeLeft = bomMaxTime;
			
			int nextArcID = trackCtrl.InsertNextTile();

			Debug.Log("nextArcID"+nextArcID);
			Debug.Log ("nextArcID-arcID ="+(nextArcID - arcID));
			while(nextArcID - arcID < 3) {
				nextArcID = trackCtrl.InsertNextTile();
			}

			audioCtrl.Play("CheckpointPassed" + UnityEngine.Random.Range(1,4), false, 1f, true, 1f);

			// A perfect ride means exactly zero off-road distance since the previous arc.
			if(this.offroadDistThisTrack == 0) { // Perfect Ride!!
				perfectRides++;
				BonusText b = new BonusText(SmartLocalization.LanguageManager.Instance.GetTextValue("Ingame.BonusMessage.Segway.PerfectRide") + "!", 1.6f, UnityEngine.Color.red, 100);
				Vector2 centerScreen = new Vector2(UnityEngine.Screen.width/2f,UnityEngine.Screen.height/4f);
				
				guiCtrl.SpawnBonusMessage(b, centerScreen);
				SystemAudioController.Instance.PlayOneShot("BonusAction");
			}

			this.offroadDistThisTrack = 0;
			this.onRoadDistThisTrack = 0;
		}
	}
}

/*
 * Moves one worker unit along a chain of waypoints and, when it reaches its target, does the job
 * that target calls for. It can clean a block or dirt waypoint on a timer, join a mine, hand
 * itself to a broken building, or return to base and destroy itself. Update reads the LevelManager
 * mode every frame: in play it dispatches on status, on level completion it sends the worker home
 * once and then walks, and in any other mode it freezes motion and animation. nextWP is the
 * waypoint being steered to, way holds the rest and target is the final one. init must run before
 * moving or animating, because it chooses the Animation, copies tuning from the manager, pops the
 * first waypoint and makes sure a Rigidbody exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Worker : MonoBehaviour {

    /// <summary>
    /// Per-job groups of sound samples; each delay field is the upper bound of a random delay that
    /// is cast to uint, so the fraction is dropped (2.7 becomes at most 2).
    /// </summary>
    [Serializable]
    public class Sounds
    {
        public BaseAudioSystem.SoundSamples[] HouseRepair;
        public float HouseRandomDelayTime;
        public BaseAudioSystem.SoundSamples[] HoleRepair;
        public float HoleRandomDelayTime;
        public BaseAudioSystem.SoundSamples[] ZavalRepair;
        public float ZavalRandomDelayTime;
    }

    /// <summary>
    /// Waypoint currently steered to; the moving branch of Update swaps in way[0] each time it
    /// comes within distOfTouch.
    /// </summary>
    public Waypoint2 nextWP;
    /// <summary>
    /// Final waypoint of the route; Update and SetStatus take it from the last entry of way when it
    /// is unset or when a route starts.
    /// </summary>
    public Waypoint2 target;
    /// <summary>
    /// Set to the target on arrival at a broken building and cleared by GoBack.
    /// </summary>
    public Waypoint2 targetBuildingWP;
    
    public float speed;
    public float animationSpeed;
    /// <summary>
    /// Overwritten from the manager at the start of every Update, so the inspector value only lasts
    /// until the first frame.
    /// </summary>
    public float distOfTouch;
    /// <summary>
    /// Radius around a block or dirt target inside which cleaning may start without walking all the
    /// way; init copies it from the manager.
    /// </summary>
    public float distToZaval;

    public Sounds WorkerRepairSounds;

    public GameObject landWorker;
    public GameObject seaWorker;

	/// <summary>
	/// Animation component currently driven; null until init, then swapped between the land and sea
	/// models by _animationSwitch.
	/// </summary>
	private Animation _animation; 

    private float hitAnimSpeed = 1.5f;
    private float buildAnimSpeed = 1.5f;
    /// <summary>
    /// Playback speed given to the patchHole clip each time CleaningDirt restarts it.
    /// </summary>
    public float holePatchSpeed = 1.5f;

    /// <summary>
    /// Distance to nextWP, refreshed by CheckDist before each arrival test.
    /// </summary>
    private float dist;
  
    public float angularSpeed = 180f;

    public float raschistkaTime;
    /// <summary>
    /// Shared by Raschistka and CleaningDirt and reset in RaschistkaStart; it ends at
    /// raschistkaTime for blocks and at dirtCleaningTime for dirt.
    /// </summary>
    private float raschistkaTimer;
    /// <summary>
    /// Taken from manager.holeCleanTime in Start.
    /// </summary>
    private float dirtCleaningTime;

    public float buildTime;
    private float buildTimer;

    /// <summary>
    /// Waypoints still to visit after nextWP; the front entry is removed as it becomes nextWP.
    /// </summary>
    public List<Waypoint2> way = new List<Waypoint2>();
    public WorkerStatus status = WorkerStatus.Forward;
    /// <summary>
    /// Waypoint that carries the Baza component; its parent holds the WPContainer that GoBack
    /// searches.
    /// </summary>
    public Waypoint2 baseWP;

    //time of waiting of the next raschistka nearby
    private float waitingTimer;
    /// <summary>
    /// Replaced by manager.workerWaitTime in init.
    /// </summary>
    public float waitingMaxTime;

    public LevelManager manager;
    private bool isPaused;

    /// <summary>
    /// Makes the level-completed branch release the current job and send the worker home only on
    /// its first frame.
    /// </summary>
    private bool sentBackOnLevelCompleted;

    /// <summary>
    /// Filled in Start with whichever of hit1..hit3 and build1..build3 the current Animation has;
    /// the job methods pick a random entry from these lists each time the previous clip ends.
    /// </summary>
    private List<string> hitAnims = new List<string>();
    private List<string> buildAnims = new List<string>();
  
    private System.Random random = new System.Random();

    /// <summary>
    /// These flags make bend and wearMask play once before the looped work clips; init resets only
    /// the mask flag.
    /// </summary>
    private bool hitAnimBendDown;
    private bool hitAnimMaskWeared;

    /// <summary>
    /// Set in Start when the base's WPContainer is a maze; it changes how RaschistkaEnd extends the
    /// path and makes GoBack keep the existing route.
    /// </summary>
    private bool isOnLabirint;

    /// <summary>
    /// Once smoothTurnsSwitcher reports smoothing off, this stays false, because MoveToWP only
    /// updates it inside the smoothing branch.
    /// </summary>
    private bool useSmoothTurning = true;
    public int smoothTurnsErrorsMaxCount  = 3;
	//overrides animation switch
	private void _animationSwitch (string anim)
	{
		// The run clip is shown on the sea model and every other clip on the land model; the shown
		// model is moved to layer 0 and the other to layer 8. Before the swap the old Animation is
		// stopped so no clip keeps running on the hidden model, and a null model is skipped.
		if (anim == "run")
		{
			if (landWorker != null && landWorker.layer != 8) CommonActs.SetLayerRecursively(landWorker, 8);
			if (seaWorker != null)
			{
				if ( seaWorker.layer != 0)  CommonActs.SetLayerRecursively(seaWorker, 0);

				if ( _animation != seaWorker.animation)
				{
					_animation.Stop();
					_animation = seaWorker.animation;
				}
			}
		}
		else
		{
			if (landWorker != null)
			{
				if (landWorker.layer != 0)  CommonActs.SetLayerRecursively(landWorker, 0);
				if ( _animation != landWorker.animation)
				{
					_animation.Stop();
					_animation = landWorker.animation;
				}
				
			}

			if (seaWorker != null && seaWorker.layer != 8) CommonActs.SetLayerRecursively(seaWorker, 8);
		}
	}

	/// <summary>
	/// The switch must come first so that CrossFade and Play act on the model that is actually
	/// shown.
	/// </summary>
	private void _animationCrossFade(string anim)
	{
		_animationSwitch(anim);
		_animation.CrossFade(anim);

	}

	private void _animationPlay(string anim)
	{
		_animationSwitch(anim);
		_animation.Play(anim);
	}
  
    private bool _isSeaModel;

    /// <summary>
    /// Created fresh by init with nextWP, this transform and the error limit; MoveToWP updates its
    /// current waypoint every step.
    /// </summary>
    SmoothTurnsSwitcher smoothTurnsSwitcher;
    void Start()
    {
		// init runs here only when a route was assigned and nextWP is still empty; the clip
		// lookups below read _animation, so init must have run by this point.
		if (way.Count > 0 && !nextWP)
		{
			init();
		}
		if (way.Count >0)
		{
			transform.LookAt(way[0].transform);
		}

		if (_animation["hit1"])
		{
			this.hitAnims.Add("hit1");
		}

		if (_animation["hit2"])
		{
			this.hitAnims.Add("hit2");
		}

		if (_animation["hit3"])
		{
			this.hitAnims.Add("hit3");
		}

		if (_animation["build1"])
		{
			this.buildAnims.Add("build1");
		}

		if (_animation["build2"])
		{
			this.buildAnims.Add("build2");
		}

		if (_animation["build3"])
		{
			this.buildAnims.Add("build3");
		}

        // Run, build and hit speeds come from the manager, and adjustSpeed then writes them to
        // every clip of both models.
        if (manager == null)
        {
            manager = CommonActs.GetManager(this);
        }

        animationSpeed = manager.workerRunAnimSpeed;

        buildAnimSpeed = manager.workerBuildAnimSpeed;

        hitAnimSpeed = manager.workerHitAnimSpeed;

        adjustSpeed();

        this.dirtCleaningTime = this.manager.holeCleanTime;
        if (manager.BazaGO.GetComponent<Baza>().wpContGO.GetComponent<WPContainer>().isMaze) isOnLabirint = true;
    }


    
    void Update () 
    {
        // Refreshed each frame so changes to the manager's touch radius take effect immediately.
        this.distOfTouch = this.manager.distOfTouch;
        if (this.target == null && way.Count > 0)
        {
            this.target = this.way[this.way.Count - 1];
        }

        switch (this.manager.curMode)
        {
            case LevelManager.GameMode.playing:
                {
                    if (this.isPaused)
                    {
                        this.OnPauseEnd();
                        this.isPaused = false;
                    }

                    // All walking statuses share this step: play run, measure to nextWP, then test
                    // for arrival depending on the kind of target.
                    if ((this.status == WorkerStatus.Forward) || (this.status == WorkerStatus.GoBack)
                        || (this.status == WorkerStatus.Mining)
                        || (this.status == WorkerStatus.GoingToRepair) || (this.status == WorkerStatus.GoingToRepairPosition))
                    {
                        this.FadeOutSounds();
                        this._animationPlay("run");
                        this.dist = this.CheckDist();
                        // Cleaning can begin early in two ways: when nextWP is already the target
                        // and within distToZaval, or when the straight distance to the target is
                        // within distToZaval and the remaining route is at most 1.4 times that
                        // distance. For example, with a straight distance of 3 and a route of 4
                        // the ratio is 1.33 and cleaning starts; with a route of 5 the ratio is
                        // 1.67 and the worker keeps walking.
                        if (target.isBlock || target.isDirt)
                        {
                            float wholeReachWayDist = Vector3.Distance(this.transform.position, this.target.transform.position);

                            if (this.nextWP == this.target && this.dist <= this.distToZaval)
                            {
                                this.RaschistkaStart(this.target);
                            }
                            else if (wholeReachWayDist <= this.distToZaval && CommonActs.GetWayDist(this.way) / wholeReachWayDist <= 1.4f)
                            {
                                this.RaschistkaStart(this.target);
                            }
                            else if (this.dist <= this.distOfTouch)
                            {
                                this.nextWP = this.way[0];
                                this.way.RemoveAt(0);
                            }
                            else
                            {
                                this.MoveToWP(this.nextWP);
                            }
                        }
                        else if (this.target.isBaza && this.nextWP == this.target && this.dist <= this.distOfTouch)
                        {
                            this.CameBack();
                        }
                        else if (this.target.isMine && this.nextWP == this.target && this.dist <= this.distOfTouch)
                        {
                            this.OnAddingToMine();
                        }
                        else if ((target.status == Waypoint2.WPStatuses.isBrokenBuilding || target.status == Waypoint2.WPStatuses.isBuildArea) && nextWP == target && dist <= this.distOfTouch)
                        {
                            this.OnArrivingToBrokenBuilding();
                        }
                        else if ((target.status == Waypoint2.WPStatuses.isConstructionPos || target.status == Waypoint2.WPStatuses.isBuildAreaPos) && nextWP == target && dist <= this.distOfTouch)
                        {
                            this.SetStatus(WorkerStatus.WaitingForRepairProcess );
                        }
                        else if (this.dist <= this.distOfTouch)
                        {
                            if (this.way.Count > 0)
                            {
                                this.nextWP = this.way[0];
                                this.way.RemoveAt(0);
                            }
                            else
                            {
                                this.Wait();
                            }
                        }
                        else
                        {
                            this.MoveToWP(this.nextWP);
                        }
                    }
                    else if (this.status == WorkerStatus.Raschistka)
                    {
                        // PlaySound is called every frame while the job lasts, each time with a
                        // new random delay.
                        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.ZavalRepair)
                            BaseAudioSystem.Instance.PlaySound(soundSample, false, false, (uint)UnityEngine.Random.Range(0.0f, WorkerRepairSounds.ZavalRandomDelayTime));

                        if (this.raschistkaTimer >= this.raschistkaTime)
                        {
                            this.RaschistkaEnd(this.target);
                        }
                        else
                        {
                            this.Raschistka();
                        }
                    }
                    else if (this.status == WorkerStatus.Repairing)
                    {
                        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.HouseRepair)
                            BaseAudioSystem.Instance.PlaySound(soundSample, false, false, (uint)UnityEngine.Random.Range(0.0f, WorkerRepairSounds.HouseRandomDelayTime));

                        Repair();
                    }
                    else if (status == WorkerStatus.OpeningBox)
                    {
                        // OpenBox has no timer, so this status lasts until something else calls
                        // SetStatus.
                        this.OpenBox();
                    }
                    else if (this.status == WorkerStatus.DirtrCleaning)
                    {
                        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.HoleRepair)
                            BaseAudioSystem.Instance.PlaySound(soundSample, false, false, (uint)UnityEngine.Random.Range(0.0f, WorkerRepairSounds.HoleRandomDelayTime));

                        // Dirt uses the same timer as block cleaning, only with the hole-cleaning
                        // time as its limit.
                        if (this.raschistkaTimer >= this.dirtCleaningTime)
                        {
                            this.RaschistkaEnd(this.target);
                        }
                        else
                        {
                            this.CleaningDirt();
                        }
                    }
                    else if (this.status == WorkerStatus.Waiting)
                    {
                        // After waitingMaxTime seconds without a new job the worker heads home;
                        // until then the wait clip is restarted whenever it stops.
                        this.FadeOutSounds();
                        this.waitingTimer += Time.deltaTime;
                        if (this.waitingTimer >= this.waitingMaxTime)
                        {
                            this.GoBack();
                        }
                        else if (!_animation.isPlaying)
                        {
                            this._animationCrossFade("wait");
                        }
                    }
                    else if(this.status == WorkerStatus.WaitingForRepairProcess)
                    {

                    }
                    break;
                }
            case LevelManager.GameMode.levelCompleted:
                {
                    FadeOutSounds();
                    if (!this.sentBackOnLevelCompleted)
                    {
                        // Before heading home, the current job is released: the block waypoint is
                        // told cleaning ended, or the building is told to stop construction.
                        if (this.status == WorkerStatus.Raschistka)
                        {
                            this.target.OnCleaningEnd();
                        }
                        else if (this.status == WorkerStatus.Repairing)
                        {
                            this.target.SendMessageUpwards("StopConstruct");
                            this.target.SendMessageUpwards("StopProcessImmediately");
                        }
                        this.SetStatus(WorkerStatus.GoBack);
                        this._animationPlay("run");
                        this.GoBack();
                        this.sentBackOnLevelCompleted = true;
                    }
                    else
                    {
                        // On later frames the worker simply walks the route home and is handed
                        // back to the base on arrival.
                        this.dist = this.CheckDist();
                        if (this.nextWP == this.target && this.dist <= this.distOfTouch)
                        {
                            this.CameBack();
                        }
                        else if (this.dist <= this.distOfTouch)
                        {
                            this.nextWP = this.way[0];
                            this.way.RemoveAt(0);
                        }
                        else
                        {
                            this.MoveToWP(this.nextWP);
                        }
                    }
                break;
                }
            default:
                {
                    // Any mode other than playing or levelCompleted pauses once; the next playing
                    // frame calls OnPauseEnd.
                    if (!this.isPaused)
                    {
                        this.OnPauseStart();
                        this.isPaused = true;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Members up to Repairing number 0 to 8; OpeningBox is 10, Forward 99 and GoBack 100.
    /// </summary>
    public enum WorkerStatus
    {
        Waiting, Raschistka, DirtrCleaning, Mining, FinishWork, WaitingForRepairProcess,
        GoingToRepair, GoingToRepairPosition, Repairing, OpeningBox = 10,
        Forward = 99, GoBack = 100
    }
    
    /// <summary>
    /// Fades every repair sound group over 0.1; it is called every frame while walking or waiting,
    /// so job sounds stop as soon as the worker moves.
    /// </summary>
    private void FadeOutSounds()
    {
        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.HoleRepair)
            BaseAudioSystem.Instance.Fadeout(soundSample, 0.1f);
        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.HouseRepair)
            BaseAudioSystem.Instance.Fadeout(soundSample, 0.1f);
        foreach (BaseAudioSystem.SoundSamples soundSample in WorkerRepairSounds.ZavalRepair)
            BaseAudioSystem.Instance.Fadeout(soundSample, 0.1f);
    }
    //смена статуса рабочего
    public void SetStatus(WorkerStatus newStatus)
    {
        // Besides storing the status, each case applies that status's entry side effects.
        this.status = newStatus;
        switch (newStatus)
        {
            // Runs one Repair step at once so the mask or build clip starts on the same frame.
            case WorkerStatus.Repairing:
                this.Repair();
                break;
            case WorkerStatus.WaitingForRepairProcess:
                this._animationCrossFade("wait");
                // A random start point in the wait clip keeps several waiting workers from
                // animating in lockstep.
                _animation["wait"].time = UnityEngine.Random.Range(0, _animation["wait"].length);
                this.rigidbody.velocity = Vector3.zero;
                this.rigidbody.angularVelocity = Vector3.zero;
                // The target is a building position waypoint whose BrokenBuildingPosition points
                // at the building. Only the first component found, in the fixed order below, is
                // notified; University uses a differently named method.
                BrokenBuildingPosition pos = this.target.GetComponent<BrokenBuildingPosition>();
                if (pos == null)
                {
                    Debug.LogError("Cannot found BrokenDomikPos component of Broken Domik position waypoint \"" + this.target.gameObject.name + "\"");
                }
                GameObject brBuilding = pos.brBuilding;
                HouseStateSwitcher hss = brBuilding.GetComponent<HouseStateSwitcher>();
                BrokenBridge bb = brBuilding.GetComponent<BrokenBridge>();
                WatermillStatusSwitcher wss = brBuilding.GetComponent<WatermillStatusSwitcher>();
                WaterTank wt = brBuilding.GetComponent<WaterTank>();
                PowerPlant pp = brBuilding.GetComponent<PowerPlant>();
                University uni = brBuilding.GetComponent<University>();
                AbstractStateSwitcher abss = brBuilding.GetComponent<AbstractStateSwitcher>();
                if(hss == null && bb == null && wss == null && wt == null && pp == null && uni == null && abss == null)
                {
                    Debug.LogError("Cannot determine type of broken building at pos " + pos.name);
                }
                if (hss != null)
                    hss.OnWorkerArrivedToBuildingPosition(this);
                else if(bb!=null)
                    bb.OnWorkerArrivedToBuildingPosition(this);
                else if(wss!=null)
                    wss.OnWorkerArrivedToBuildingPosition(this);
                else if(wt!=null)
                    wt.OnWorkerArrivedToBuildingPosition(this);
                else if(pp!=null)
                    pp.OnWorkerArrivedToBuildingPosition(this);
                else if (uni != null)
                    uni.OnWorkerArrivedOnBuildingPos(this);
                else if(abss!= null)
                    abss.OnWorkerArrivedToBuildingPosition(this);
                break;
            case WorkerStatus.Mining:
            // Starting a route retargets the worker to the last waypoint of the new way.
            case WorkerStatus.GoingToRepair:
            case WorkerStatus.Forward:
                FadeOutSounds();
                if (this.way.Count > 0)
                {
                    target = this.way[this.way.Count - 1];
                }
                break;
            case WorkerStatus.Waiting:
                FadeOutSounds();
                this.rigidbody.velocity = Vector3.zero;
                this._animationCrossFade("wait");
                _animation["wait"].time = UnityEngine.Random.Range(0, _animation["wait"].clip.length);
                // Restarts the countdown that Update compares with waitingMaxTime.
                this.waitingTimer = 0;
                break;
            default:
                FadeOutSounds();
                break;
        }
    }

    private void OnArrivingToBrokenBuilding()
    {
        // Records the building, then notifies the first broken-building component found on the
        // target waypoint itself, using the same order as SetStatus.
        this.targetBuildingWP = this.target;
        HouseStateSwitcher hss = this.target.GetComponent<HouseStateSwitcher>();
        BrokenBridge bb = this.target.GetComponent<BrokenBridge>();
        WatermillStatusSwitcher wss = this.target.GetComponent<WatermillStatusSwitcher>();
        WaterTank wt = this.target.GetComponent<WaterTank>();
        PowerPlant pp = this.target.GetComponent<PowerPlant>();
        University uni = this.target.GetComponent<University>();
        AbstractStateSwitcher abss = this.target.GetComponent<AbstractStateSwitcher>();
        if(hss == null && bb == null && wss == null && wt == null && pp == null && uni == null && abss == null)
        {
            Debug.LogError("Cannot found any of broken building component on waypoint \"" + target.gameObject.name + "\"");
        }
        
        if (hss != null)
            hss.OnWorkerArrived(this);
        else if (bb != null)
            bb.OnWorkerArrived(this);
        else if (wss != null)
            wss.OnWorkerArrived(this);
        else if (wt != null)
            wt.OnWorkerArrived(this);
        else if (pp != null)
            pp.OnWorkerArrived(this);
        else if (uni != null)
            uni.OnWorkerArrived(this);
        else if (abss != null)
            abss.OnWorkerArrived(this);
        
    }

    //когда рабочего посылают на добычу
    private void OnAddingToMine()
    {
        // The mine is told to add a worker, this worker is removed from the base's outside list
        // (the first match only), and the object is destroyed, so nothing else runs for it.
        this.target.SendMessage("AddWorker");
        Baza baza = this.baseWP.GetComponent<Baza>();
        if (baza == null)
        {
            Debug.LogError("Cannot get Baza component from base waypoint \"" + baseWP.gameObject.name + "\"");
        }
        for (int i = 0; i < baza.workersOutside.Count; i++)
        {
            Worker worker = baza.workersOutside[i].GetComponent<Worker>();
            if (this == worker)
            {
                baza.workersOutside.RemoveAt(i);
                break;
            }
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void OnPauseStart()
    {
        // Freezes the body and sets every clip of the current Animation to speed 0.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        foreach (AnimationState animationState in this._animation)
        {
            animationState.speed = 0;
        }
    }

    private void OnPauseEnd()
    {
        // Every clip gets animationSpeed, not the per-kind speeds set by adjustSpeed; hit, build
        // and patchHole clips get their own speed back when they are next started.
        foreach (AnimationState animationState in this._animation)
        {
            animationState.speed = this.animationSpeed;
        }
    }

    private void CameBack()
    {
        // The base receives WorkerIsBack with this worker before the object is destroyed.
        Baza baza = this.baseWP.GetComponent<Baza>();
        baza.SendMessage("WorkerIsBack", this);
        UnityEngine.Object.Destroy (this.gameObject);
    }

        //начало расчистки - запуск таймера
    private void RaschistkaStart(Waypoint2 target)
    {
        // The status is assigned directly rather than through SetStatus, so no SetStatus side
        // effects run. Stopping the Animation makes isPlaying false, so the next Raschistka or
        // CleaningDirt frame starts a fresh clip.
        transform.LookAt(target.transform.position);
        target.OnCleaningStart();

        if (!target.isDirt)
        {
            this.status = WorkerStatus.Raschistka;
        }
        else
        {
            this.status = WorkerStatus.DirtrCleaning;
        }
        _animation.Stop();
        this.raschistkaTimer = 0.0f;
    }

        //ремонт дома
    private void Repair()
    {
        // Each call advances buildTimer and, after a single wearMask, picks a random build clip
        // whenever the previous one ends; nothing here ends the repair.
        this.rigidbody.velocity = Vector3.zero;
        this.buildTimer += Time.deltaTime;

        if (!this.hitAnimMaskWeared)
        {
        this._animationPlay("wearMask");
            this.hitAnimMaskWeared = true;
        }
        else if (!_animation.isPlaying)
		{
			string animName = this.buildAnims[UnityEngine.Random.Range(min: 0, max: this.buildAnims.Count)];
            this._animationCrossFade(animName);
            _animation[animName].speed = this.buildAnimSpeed;
        }

    }    

    private void OpenBox()
    {
        // Same animation cycle as Repair, but no timer is advanced.
        this.rigidbody.velocity = Vector3.zero;

        if (!this.hitAnimMaskWeared)
        {
        this._animationPlay("wearMask");
            this.hitAnimMaskWeared = true;
        }
        else if (!_animation.isPlaying)
		{
			string animName = this.buildAnims[UnityEngine.Random.Range(min: 0, max: this.buildAnims.Count)];
            this._animationCrossFade(animName);
            _animation[animName].speed = this.buildAnimSpeed;
        }
    }


    private void CleaningDirt()
    {
        // Advances the shared cleaning timer and loops patchHole after a single bend.
        this.rigidbody.velocity = Vector3.zero;
        this.raschistkaTimer += Time.deltaTime;

        if (!this.hitAnimBendDown)
        {
				this._animationPlay("bend");
            this.hitAnimBendDown = true;
        }
        else if(!_animation.isPlaying)
        {
         this._animationCrossFade("patchHole");
            this._animation["patchHole"].speed = this.holePatchSpeed;
        }

    }
    
    //расчистка
    private void Raschistka()
    {
        // Plays wearMask once, then a random hit clip (chosen with System.Random) each time the
        // last one finishes.
        this.rigidbody.velocity = Vector3.zero;
        this.raschistkaTimer += Time.deltaTime;
        
        if (!this.hitAnimMaskWeared)
        {
        this._animationPlay("wearMask");
            this.hitAnimMaskWeared = true;
        }
        else if (!_animation.isPlaying)
        {
            string animName = this.hitAnims[random.Next(0, this.hitAnims.Count)];
            this._animationCrossFade(animName);
            _animation[animName].speed = this.hitAnimSpeed;
        }

}

    //конец расчистки
    private void RaschistkaEnd(Waypoint2 target)
    {
        // In a maze, the code searches up to three steps out from the cleaned waypoint for a
        // waypoint marked isMonster. It only passes through non-block neighbours, takes the first
        // hit in neighbour order, and appends the path to it to way. For example, if neighbours[0]
        // is not a block and its neighbours[1] is a monster, way gains neighbours[0] and then that
        // monster waypoint.
        target.OnCleaningEnd();
        
        if (isOnLabirint)
        {
            bool found = false;
            for (int i = 0; i < target.neighbors.Count; i++)
            {
                if (found)
                {
                    break;
                }
                if (target.neighbors[i].isMonster)
                {
                    this.way.Add(target.neighbors[i]);
                    found = true; 
                }
                if (!target.neighbors[i].isBlock)
                {
                    for (int ii = 0; ii < target.neighbors[i].neighbors.Count; ii++)
                    {
                        if (found)
                        {
                            break;
                        }
                        if (target.neighbors[i].neighbors[ii].isMonster)
                        {
                            this.way.Add(target.neighbors[i]);
                            this.way.Add(target.neighbors[i].neighbors[ii]);
                            found = true;
                        }
                        if (!target.neighbors[i].neighbors[ii].isBlock)
                        { 
                            for (int iii = 0; iii < target.neighbors[i].neighbors[ii].neighbors.Count; iii++)
                            {
                                if (found)
                                {
                                    break;
                                }
                                if (target.neighbors[i].neighbors[ii].neighbors[iii].isMonster)
                                {
                                    this.way.Add(target.neighbors[i]);
                                    this.way.Add(target.neighbors[i].neighbors[ii]);
                                    this.way.Add(target.neighbors[i].neighbors[ii].neighbors[iii]);
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }
        }


        // The worker then idles in Waiting; if no new job arrives, the waiting timeout calls
        // GoBack.
        this.Wait();
    }
    
    public void GoBack()
    {
        // init reloads tuning, rebuilds smoothTurnsSwitcher and resets the mask flag, but it keeps
        // nextWP if one is set.
        this.targetBuildingWP = null;
		this.init();
		if (!isOnLabirint)
		{
			this.target = this.baseWP;
			// Outside a maze, the route home starts at the waypoint of the base's container that
			// is nearest in straight distance, skipping null entries. The first child waypoint is
			// the fallback if none is found. makeWay builds the path, and its first entry is
			// popped into nextWP.
			GameObject ourLabirint = this.baseWP.transform.parent.gameObject;
			WPContainer wpCont = ourLabirint.GetComponent<WPContainer>();
			float curDist = float.MaxValue;
			Waypoint2 wp = ourLabirint.GetComponentInChildren<Waypoint2>();
			foreach (Waypoint2 aWP in wpCont.AllWaypoints)
			{
				if (aWP != null)
				{
					var newDist = Vector3.Distance(aWP.transform.position, this.transform.position);
					if (newDist < curDist)
					{
						wp = aWP;
						curDist = newDist;
					}
				}
			}
			this.way = CommonActs.makeWay(wp, this.baseWP);
			this.nextWP = this.way[0];
			this.way.RemoveAt(0);
		}
        
        this._animationPlay("run");
        // A random start time in the run clip keeps returning workers out of step with each other.
        _animation["run"].time = UnityEngine.Random.Range(0, _animation["run"].length);
        this.SetStatus(WorkerStatus.GoBack);

    }
    //получение расстояния до следующей точки
    private float CheckDist()
    {
        return Vector3.Distance(transform.position, nextWP.transform.position);
    }

    //перемещение к цели
    private void MoveToWP(Waypoint2 nextWP)
    {
        if (useSmoothTurning)
        {
            // With smoothing on, the worker turns a quarter of the remaining angle toward nextWP
            // each frame, so the turn rate depends on frame rate. The velocity below follows the
            // facing, not the direct line to the waypoint.
            Quaternion srcQuaternion = transform.rotation;
            transform.LookAt(nextWP.transform);
            Quaternion dstQuaternion = transform.rotation;
            transform.rotation = Quaternion.Lerp(srcQuaternion, dstQuaternion, 0.25f);
            smoothTurnsSwitcher.currentWP = nextWP;
            useSmoothTurning = smoothTurnsSwitcher.smoothTurnsAreOn();
        }
        else
            transform.LookAt(nextWP.transform);


        // A missing body is created by init before velocity is set.
        if (!rigidbody)
        {
            this.init();
        }
        rigidbody.velocity = transform.forward * speed;
    }

    public void Wait()
    {
        SetStatus(WorkerStatus.Waiting);
    }

    //загрузка данных
    public void init()
    {
        // The land model is preferred: it gets layer 0 and drives _animation, and the sea model
        // goes to layer 8. When neither model is set, the worker's own Animation is used.
        if (this.landWorker != null)
        {
        this._animation = landWorker.animation;
            CommonActs.SetLayerRecursively(this.landWorker, 0);
            CommonActs.SetLayerRecursively(this.seaWorker, 8);
        }
        else if(this.seaWorker!= null)
        {
            this._animation = this.seaWorker.animation;
            CommonActs.SetLayerRecursively(this.landWorker, 8);
            CommonActs.SetLayerRecursively(this.seaWorker, 0);
        }
        else
        {
            this._animation = this.animation;
        }
        this.manager = CommonActs.GetManager(this);

        this.speed = this.manager.workerSpeed;
        this.distOfTouch = this.manager.distOfTouch;
        this.distToZaval = this.manager.distToZaval;
        this.waitingMaxTime = this.manager.workerWaitTime;
        
        if (way.Count > 0 && nextWP == null)
        {
            this.nextWP = this.way[0];
            this.way.RemoveAt (0);
        }

        // Ensures a Rigidbody that ignores gravity and has mass 100.
        Rigidbody rb = this.GetComponent<Rigidbody>();
		if (!rb)
		{
			rb = this.gameObject.AddComponent<Rigidbody>();
		}
        rb.useGravity = false;
        rb.mass = 100f;

        //animation speed settuping
        
        _animation["run"].speed = this.animationSpeed;
        // Random start points keep the run clip out of sync between workers; the sea model's start
        // is drawn from the current Animation's run length.
        _animation["run"].time = UnityEngine.Random.Range(0, _animation["run"].length);

        if (seaWorker != null)
        {
            seaWorker.animation["run"].speed = this.animationSpeed;
            seaWorker.animation["run"].time = UnityEngine.Random.Range(0, _animation["run"].length);
        }

        this.hitAnimMaskWeared = false;
        // A new switcher is created on every init, so GoBack also resets its error count.
        this.smoothTurnsSwitcher = new SmoothTurnsSwitcher();
        this.smoothTurnsSwitcher.currentWP = this.nextWP;
        this.smoothTurnsSwitcher.charTransform = transform;
        this.smoothTurnsSwitcher.smoothTurnsErrorsMaxCount = smoothTurnsErrorsMaxCount;
    
        
    }

    private void adjustSpeed()
    {
        // Clip speed is chosen by name: names found in hitAnims get the hit speed, names in
        // buildAnims get the build speed, and all others get the run speed. Both the current
        // Animation and the sea model are updated.
        foreach (AnimationState animationState in this._animation)
        {
            if (this.hitAnims.Contains(animationState.name))
            {
                animationState.speed = this.hitAnimSpeed;
            }
            else if (this.buildAnims.Contains(animationState.name))
            {
                animationState.speed = this.buildAnimSpeed;
            }
            else
            {
                animationState.speed = this.animationSpeed;
            }
        }

        if (this.seaWorker != null)
        {
            foreach (AnimationState animationState in this.seaWorker.animation)
            {
                if (this.hitAnims.Contains(animationState.name))
                {
                    animationState.speed = this.hitAnimSpeed;
                }
                else if (this.buildAnims.Contains(animationState.name))
                {
                    animationState.speed = this.buildAnimSpeed;
                }
                else
                {
                    animationState.speed = this.animationSpeed;
                }
            }
        }


    }
}

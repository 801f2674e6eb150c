/*
 * Turns a particle emitter on while the nearest Worker above this object in the hierarchy is
 * Repairing and off otherwise, reapplying the configured emission range on each switch. The
 * component disables itself when no such Worker exists.
 */
using UnityEngine;

public class WorkerDustSwitcher : MonoBehaviour {

    private Worker worker;
    private ParticleEmitter emitter;
    public float minEmission = 0.5f;
    public float maxEmission = 2.0f;
	// Use this for initialization
	void Start () {
        this.worker = GetWorker();
        if (this.worker == null)
        {
            enabled = false;
        }

        this.emitter = GetComponent<ParticleEmitter>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(!this.emitter.enabled && this.worker.status == Worker.WorkerStatus.Repairing)
        {
            this.emitter.minEmission = this.minEmission;
            this.emitter.maxEmission = this.maxEmission;
            this.emitter.enabled = true;
        }
        else if(this.emitter.enabled && this.worker.status != Worker.WorkerStatus.Repairing)
        {
            this.emitter.minEmission = this.minEmission;
            this.emitter.maxEmission = this.maxEmission;
            this.emitter.enabled = false;
        }
	}

    private Worker GetWorker()
    {
        // The search starts at the parent, not this object, and climbs until a Worker is found or
        // the root is passed.
        Transform trans = transform.parent;
        Worker worker = null;
        while (worker == null && trans != null)
        {
            worker = trans.GetComponent<Worker>();
            trans = trans.parent;
        }
        return worker;
    }
}

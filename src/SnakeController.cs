/*
 * Drives a set of snakes through repeating phases: each phase picks one random snake that is not
 * mid-lick, shows its head the first time it is picked and waits SnakeAppearToTongueDelay, then
 * makes it lick, and waits a random delay from that phase. Phases run in list order and the cycle
 * repeats until StopSnakes. StartSnakes stops a running cycle first, so a restart begins again
 * from the initial delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SnakeControlPhase
{
    /// <summary>
    /// x and y are the minimum and maximum seconds waited at the end of this phase.
    /// </summary>
    public Vector2 MinMaxDelayTime = new Vector2(.5f, 1);
}
public class SnakeController : MonoBehaviour
{
    public float InitialDelay;

    public List<SingleSnakeControl> SnakeControls = new List<SingleSnakeControl>();


    public List<SnakeControlPhase> ControlPhases = new List<SnakeControlPhase>();


    public bool IsStartingOnAwake = true;

    public float SnakeAppearToTongueDelay = 1;

	// Use this for initialization
	void Start ()
    {
	    if(IsStartingOnAwake)
            StartSnakes();
	}

    public void StartSnakes()
    {
        // The shown-snake set lives inside the coroutine, so a restart forgets which heads were
        // already shown.
        StopSnakes();
        StartCoroutine("SnakeControlPhases");
    }

    public void StopSnakes()
    {
        StopCoroutine("SnakeControlPhases");
    }

    IEnumerator SnakeControlPhases()
    {
        if(InitialDelay > 0)
            yield return new WaitForSeconds(InitialDelay);

        List<SingleSnakeControl> availableSnakes = new List<SingleSnakeControl>();
        HashSet<SingleSnakeControl> shownSnakes = new HashSet<SingleSnakeControl>();

        //infinite loop
        while (true)
        {
            //for each phase
            for (int j = 0; j < ControlPhases.Count; j++)
            {
                //get the phase
                SnakeControlPhase phase = ControlPhases[j];

                availableSnakes.Clear();

                for (int i = 0; i < SnakeControls.Count; i++)
                {
                    //if IsLicking, skip this one
                    if (SnakeControls[i].IsLicking)
                        continue;
                    availableSnakes.Add(SnakeControls[i]);
                }

                if (availableSnakes.Count > 0)
                {
                    int snakeIndex = UnityEngine.Random.Range(0, availableSnakes.Count);

                    // A head is shown, and the extra delay spent, only on a snake's first pick in
                    // this run.
                    if(!shownSnakes.Contains(availableSnakes[snakeIndex]))
                    {
                        shownSnakes.Add(availableSnakes[snakeIndex]);
                        availableSnakes[snakeIndex].ShowHead();
                        yield return new WaitForSeconds(SnakeAppearToTongueDelay);
                    }

                    availableSnakes[snakeIndex].TongueLick();

                }

                // Runs even when every snake is licking, so a phase with no available snake still
                // uses up its delay.
                yield return new WaitForSeconds(Random.Range(phase.MinMaxDelayTime.x, phase.MinMaxDelayTime.y));

            }


            // Yields a frame between cycles so an empty ControlPhases list cannot loop forever
            // inside one frame.
            yield return 0;
        }
    }
}

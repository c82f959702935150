/*
 * Draws the fishing line each frame as a VectorLine spline whose shape follows the current phase:
 * lure held at the rod tip, lure in flight, line sagging onto the water, then the Battle state
 * (fight, result, ceremony, snapped line). ResetLure spawns a lure on a spring joint, OnCast
 * strips its physics so Update pins it to the rod tip, and OnFly builds a flight curve in flyLine
 * that Update samples for 1.3 s. StartBattle removes the lure so the battle-state branch takes
 * over. LineBroken starts a timed snap animation that moves Battle through FAILING, FAIL_MID and
 * FAIL, and SetResult hides the line until the next ResetLure.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishLineRenderer : SingletonMonoBehaviour<FishLineRenderer>
{
    public Material lineMat;
    public Transform floatAnchor;
    /// <summary>
    /// Flight target; OnFly sets its local z from Battle.fishStartPosition, and fishEndPoint is
    /// moved onto it when the flight ends.
    /// </summary>
    public Transform destination;    
    /// <summary>
    /// Also the parent of the fish body in ResetLure when the fish has no currentFish.
    /// </summary>
    public Transform fishEndPoint;
    public Fish fish;

    /// <summary>
    /// Both lines hold segmentCount + 1 points, and SetLineWidth gives one width per segment.
    /// </summary>
    public int segmentCount;

    private Transform endOfLure;
    private Transform endOfRod;
    private LureController lureController;
    private GameObject lure;

    private List<Vector3> splinePath;
    /// <summary>
    /// Never drawn here; OnFly shapes it and Update samples it with GetPoint3D01 to place the lure
    /// during flight.
    /// </summary>
    private VectorLine flyLine;
    /// <summary>
    /// Control points of the visible line during flight and landing; it is created in OnFly, so
    /// those branches of Update need OnFly to have run first.
    /// </summary>
    private List<Vector3> flyPath;

    /// <summary>
    /// Update checks this flag before bWaitFish and before the battle states, so only one of the
    /// three modes shapes the line in a frame.
    /// </summary>
    private bool bFly;
    private bool bWaitFish;
    private bool landing;
    /// <summary>
    /// Seconds into the flight (0 to 1.3), then restarted at 0 and reused as the fall time of the
    /// sagging line.
    /// </summary>
    private float dtime;
    /// <summary>
    /// Height of the rod-to-lure midpoint at the moment the lure lands; the sag falls from here.
    /// </summary>
    private float highest;
    [HideInInspector]
    public VectorLine vectorLine;

    public float midZGap;
    public float brokenHeight;
    public float brokenTime;
    public float firstJumpYGap;

    /// <summary>
    /// Used as the Lerp fraction for the jump sag, so values of 1 or more leave the midpoint on the
    /// chord; Update only ever advances it.
    /// </summary>
    public float falldtime {get; set;}

    /// <summary>
    /// Seconds since LineBroken, advanced only in FAILING and FAIL_MID, so FAIL keeps the last
    /// pose.
    /// </summary>
    private float failTime;
    /// <summary>
    /// Loose end of the snapped line: x and z come from the fish mouth at LineBroken, y is animated
    /// in Update.
    /// </summary>
    private Vector3 failPosition;

    /// <summary>
    /// True between OnCast and OnFly, while Update holds the lure at the rod tip.
    /// </summary>
    private bool isCast;

    /// <summary>
    /// Removing the SpringJoint and Rigidbody stops physics from swinging the lure so Update can
    /// pin it; this needs a lure from ResetLure.
    /// </summary>
    public void OnCast()
    {
        isCast = true;

        Destroy(lure.GetComponent<SpringJoint> ());
        Destroy(lure.GetComponent<Rigidbody> ());
    }

    void Start()
    {
        // The visible line is 0.5 wide on layer 1; SetResult moves it to layer 8 and ResetLure
        // brings it back.
        vectorLine = new VectorLine("Line", new Vector3[segmentCount + 1], Color.white, lineMat, 0.5f, LineType.Continuous);
        vectorLine.layer = 1;
        flyLine = new VectorLine("FlyLine", new Vector3[segmentCount + 1], Color.white, lineMat, 1.0f, LineType.Continuous);
    }

    /// <summary>
    /// A continuous line through segmentCount + 1 points has segmentCount segments, hence one width
    /// each; e.g. segmentCount 10 means 11 points and 10 widths.
    /// </summary>
    public void SetLineWidth(float value)
    {
        int count = this.segmentCount;
        float[] f = new float[count];
        for (int i = 0; i < count; ++i)
        {            
            f[i] = value;
        }
        vectorLine.SetWidths (f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy ();

        if(splinePath != null)
        {
            splinePath.Clear();
            splinePath = null;
        }

        if(flyPath != null)
        {
            flyPath.Clear();
            flyPath = null;
        }   

        VectorLine.Destroy(ref vectorLine);
        VectorLine.Destroy(ref flyLine);
    }

    public void StartBattle()
    {
        // Clearing bWaitFish ends the sag branch; with the lure destroyed and lureController
        // nulled, GetLureAnchor yields Vector3.zero from here on.
        bWaitFish = false;

        if (lure != null)
        {
            lureController = null;
            Destroy(lure);
        }

        fish.StartBattle ();
    }

    public Vector3 GetLurePosition()
    {
        return endOfLure.position;
    }

    /// <summary>
    /// Falls back to the world origin when there is no lure controller or it has no lineAnchor, for
    /// instance after StartBattle.
    /// </summary>
    private Vector3 GetLureAnchor()
    {
        if(lureController == null)
        {
            return Vector3.zero;
        }

        if(lureController.lineAnchor != null)
        {
            return lureController.lineAnchor.position;
        }

        return Vector3.zero;
    }

	private static Vector3 GetMiddle(Vector3 a, Vector3 b)
	{
        Vector3 sum = a + b;
        Vector3 middle = sum * 0.5f;
        return middle;
    }

    private void Update()
    {
        // Between OnCast and OnFly the lure is snapped to the rod tip with no local rotation every
        // frame.
        if (isCast && endOfLure != null)
        {
            endOfLure.localRotation = Quaternion.identity;
            endOfLure.position = endOfRod.position;
        }

        if(bFly)
        {
            dtime += Time.deltaTime;
                   
            // The frame that passes 1.3 s clamps the timer so the lure ends exactly at the path's
            // end, then switches to the waiting phase.
            if(dtime > 1.3f)
            {
                dtime = 1.3f;
                bFly = false;
                bWaitFish = true;
                fishEndPoint.position = destination.position;
            }

            // Maps time to a path fraction, e.g. 0.65 s puts the lure halfway along flyLine.
            endOfLure.position = flyLine.GetPoint3D01(dtime / 1.3f);
            
            flyPath.Clear();
            flyPath.Add(endOfRod.position);

            Vector3 middle = GetMiddle(endOfRod.position, GetLureAnchor());
            // Lifting the midpoint 0.3 above the chord makes the line arc during flight.
            middle.y += 0.3f;
            
            flyPath.Add(middle);
            flyPath.Add(GetLureAnchor());
            vectorLine.MakeSpline(flyPath.ToArray(), false);
                       
            SingletonMonoBehaviour<CameraMovement>.Instance.cachedTransform.LookAt (endOfLure);
            SingletonMonoBehaviour<CameraMovement>.Instance.SetCastingZoom(dtime / 1.3f);
                  
            // Runs in the same frame the flight ends: the current midpoint height becomes the sag
            // start, and dtime restarts as the fall timer.
            if (bWaitFish)
            {
                highest = GetMiddle(endOfRod.position, GetLureAnchor()).y;
                endOfLure.localRotation = Quaternion.identity;
                lureController.Land ();                

                dtime = 0f;

                landing = false;
                SingletonMonoBehaviour<BattleMap>.Instance.focusEffect.SetActive(false);            
            }

        }
        else if(bWaitFish)
        {
            flyPath.Clear();
            flyPath.Add(endOfRod.position);
            
            if(!landing)
            {
                // Free fall from highest: y = highest + g·t²/2. With highest 2 and gravity y
                // -9.81, y is about 0.77 at t 0.5 and reaches 0 near t 0.64, where it is clamped
                // and landing starts.
                float y = highest + Physics.gravity.y * 0.5f * Mathf.Pow(dtime, 2);
                // x and z follow the lure body rather than its line anchor.
                Vector3 middle = GetMiddle(endOfRod.position, endOfLure.position);
                
                if(y <= 0f)
                {
                    y = 0f;                    
                    landing = true;
                }

                middle.y = y;
                
                flyPath.Add(middle);
                
                dtime += Time.deltaTime;
                           
               flyPath.Add(GetLureAnchor());
            }
            else
            {
                // Once landed, the midpoint lies at y 0, shifted back along z by midZGap on the
                // rod-tip side.
                Vector3 modEndOfRodPos = endOfRod.position;
                modEndOfRodPos.z -= midZGap;
                Vector3 middle = GetMiddle(modEndOfRodPos, endOfLure.position);
                middle.y = 0f;

                flyPath.Add(middle);
                
                dtime += Time.deltaTime;            
                
                flyPath.Add(GetLureAnchor());
            }
            
            vectorLine.MakeSpline(flyPath.ToArray(), false);
        }
        else if(Battle.Instance != null)
        {
            // With no flight or landing running, the Battle state picks the shape; states without
            // a case keep last frame's spline.
            Battle.BattleState curState = Battle.Instance.battleState;
            
            switch(curState)
            {
                case Battle.BattleState.WAIT_HOOK:
                case Battle.BattleState.BITE:
                case Battle.BattleState.CATCH:
                case Battle.BattleState.BATTLE:
                // During the first jump the midpoint hangs firstJumpYGap below the chord at
                // falldtime 0 and rises onto it as falldtime reaches 1.
                if(fish.IsFirstJump)
                {
                    Vector3 middle = GetMiddle(endOfRod.position, fish.EndOfMouth.position);
                    middle.y -= Mathf.Lerp(firstJumpYGap, 0.0f, falldtime);
                    falldtime += Time.deltaTime;

                    vectorLine.MakeSpline(new Vector3[] {
                        endOfRod.position,
                        middle,
                        fish.EndOfMouth.position
                    });
                }
                else if (fish.State == Fish.FishState.JUMP)
                {
                    Vector3 middle = GetMiddle(endOfRod.position, fish.EndOfMouth.position);
                    // Later jumps use a fixed 0.5 sag that eases out the same way.
                    middle.y -= Mathf.Lerp(0.5f, 0.0f, falldtime);
                    falldtime += Time.deltaTime;

                    vectorLine.MakeSpline(new Vector3[] {
                        endOfRod.position,
                        middle,
                        fish.EndOfMouth.position
                    });
                }
                else
                {
                    Vector3 fishMouthEnd = fish.EndOfMouth.position;
                    // Outside jumps the line runs straight to the mouth projected onto y 0.
                    fishMouthEnd.y = 0f;
                    vectorLine.MakeSpline(new Vector3[] {
                        endOfRod.position,
                        fishMouthEnd
                    });
                }
                break;
                case Battle.BattleState.WAIT_CAST:
                case Battle.BattleState.CASTING:
                // Before and during the cast the line is a straight segment to the lure's anchor.
                vectorLine.MakeSpline(new Vector3[] {
                    endOfRod.position,
                    GetLureAnchor()                
                });
                break;
                case Battle.BattleState.RESULT:
                // Result and ceremony lines start from FishingResult anchors instead of the rod
                // tip.
                vectorLine.MakeSpline(new Vector3[] { 
                    SingletonMonoBehaviour<FishingResult>.Instance.startLinePos.position,
                    fish.EndOfMouth.position
                });
                break;
                case Battle.BattleState.CEREMONY:
                vectorLine.MakeSpline(new Vector3[] { 
                    SingletonMonoBehaviour<FishingResult>.Instance.finalJumpPivot.position,
                    fish.EndOfMouth.position 
                });
                break;
                case Battle.BattleState.FAILING:
                case Battle.BattleState.FAIL_MID:
                // First 0.2 s of the snap: the loose end shoots up from 0 to brokenHeight with a
                // quartic ease-out, the midpoint 0.5 below the chord.
                if(failTime < 0.2f)
                {                                
                    float height = iTween.easeOutQuart(0f, brokenHeight, failTime / 0.2f);
                    failPosition.y = height;
                    
                    Vector3 middle = GetMiddle(endOfRod.position, failPosition);
                    middle.y -= 0.5f;                    
                    
                    vectorLine.MakeSpline(new Vector3[] { 
                        endOfRod.position,
                        middle,
                        failPosition
                    });
                }
                else
                {
                    // Afterwards the end falls from brokenHeight to -2 over brokenTime while the
                    // sag grows to half of brokenHeight.
                    float t = (failTime - 0.2f) / brokenTime;
                    float height = Mathf.Lerp(brokenHeight, -2f, t);
                    failPosition.y = height;

                    Vector3 middle = GetMiddle(endOfRod.position, failPosition);
                    middle.y -= Mathf.Lerp(0f, brokenHeight * 0.5f, t);
                    
                    vectorLine.MakeSpline(new Vector3[] { 
                        endOfRod.position,
                        middle,
                        failPosition 
                    });

                    // E.g. with brokenTime 1: FAIL_MID from failTime 0.4, FAIL once failTime
                    // passes 1.2.
                    if(t >= 0.2f)
                    {
                        Battle.Instance.battleState = Battle.BattleState.FAIL_MID;
                    }
                }

                // failTime grows by scaled deltaTime, so at the 0.5 timeScale set by LineBroken
                // each stage takes twice as long in real time; reaching FAIL restores normal
                // speed.
                if(failTime > (brokenTime + 0.2f))
                {
                    Time.timeScale = 1f;
                    Battle.Instance.battleState = Battle.BattleState.FAIL;
                }
                
                failTime += Time.deltaTime;
                break;

                case Battle.BattleState.FAIL:

                // failTime no longer advances here and is already past brokenTime + 0.2, so t is
                // above 1 and the clamped Lerps hold the end at y -2 with the full sag.
                float t1 = (failTime - 0.2f) / brokenTime;
                float height1 = Mathf.Lerp(brokenHeight, -2f, t1);
                failPosition.y = height1;
                
                Vector3 middle1 = GetMiddle(endOfRod.position, failPosition);
                middle1.y -= Mathf.Lerp(0f, brokenHeight * 0.5f, t1);
                
                vectorLine.MakeSpline(new Vector3[] { 
                    endOfRod.position,
                    middle1,
                    failPosition 
                });
                break;
            }           
        }

        // Drawing and normals run every frame, whichever branch shaped the spline.
        vectorLine.Draw3D();
        vectorLine.AddNormals();
    }

    public void LineBroken()
    {
        // Halves game speed, takes the fish mouth as the loose end and enters FAILING; failTime is
        // zeroed so Update starts the snap animation from its beginning.
        Time.timeScale = 0.5f;

        failPosition = fish.EndOfMouth.position;        
        Battle.Instance.battleState = Battle.BattleState.FAILING;
        
        Battle.Instance.jumpUpBigSplash.SetActive(true);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(
            SingletonMonoBehaviour<BattleUI>.Instance.smallFishJump);
        
        SingletonMonoBehaviour<CameraMovement>.Instance.
            StartReleaseZoom(0.1f, (System.Action)null);
        
        SingletonMonoBehaviour<CameraMovement>.Instance.StartShake();
        
        failTime = 0f;        
    }

    public void OnFly()
    {
        isCast = false;
        
        splinePath = new List<Vector3>();
        Vector3 startPoint = endOfRod.position;
        
        floatAnchor.localRotation = Quaternion.identity;
        
        destination.localPosition = 
            new Vector3(0f, 0f, Battle.Instance.fishStartPosition);
        
        Vector3 xzMiddle = GetMiddle(startPoint, destination.position);
        // Keeping the middle control point at rod-tip height bows the path above a straight line
        // to the destination.
        xzMiddle.y = startPoint.y;
        
        splinePath.Add(startPoint);
        splinePath.Add(xzMiddle);
        splinePath.Add(destination.position);
        flyLine.MakeSpline (splinePath.ToArray());
        
        bFly = true;

        SingletonMonoBehaviour<BattleMap>.Instance.focusEffect.SetActive(true);
        lureController.Fly ();

        // flyPath is created here, before bFly lets Update clear and refill it.
        flyPath = new List<Vector3>();
        flyPath.Add(endOfRod.position);
        flyPath.Add(endOfLure.position);
        
        dtime = 0f;

        SingletonMonoBehaviour<CameraMovement>.Instance.cachedTransform.LookAt (endOfLure);
    }

    public void ResetLure()
    {
        if (lure != null)
        {
            lureController = null;
            Destroy(lure);
        }

        if (vectorLine != null)
        {
            vectorLine.layer = 1;
            vectorLine.vectorObject.SetActive (true);
        }

        // The rod tip must be read before the lure is spawned there and joined to its Rigidbody.
        endOfRod = Battle.Instance.rodController.endOfRod;        
        
        floatAnchor.localRotation = Quaternion.identity;
        // Spawns the TestFloat resource at the rod tip under floatAnchor; it hangs from the rod
        // tip on its SpringJoint until OnCast.
        lure = Instantiate(Resources.Load<GameObject>("TestFloat"), endOfRod.position, Quaternion.identity);
        lure.transform.parent = floatAnchor;
        lure.GetComponent<SpringJoint> ().connectedBody =             
            endOfRod.gameObject.GetComponent<Rigidbody>();

        endOfLure = lure.transform;
        lureController = lure.GetComponentInChildren<LureController> ();
        
        // Puts the fish body back under the current fish's sizemaker, or under fishEndPoint when
        // there is none, with a reset local transform and layer 0, undoing the layer 8 and
        // reparenting from FishingResult.SetResult.
        if(fish.currentFish != null)
        {
            fish.fishBody.transform.parent = fish.currentFish.sizemaker.transform;
            fish.fishBody.transform.localRotation = Quaternion.identity;
            fish.fishBody.transform.localPosition = Vector3.zero;
            fish.fishBody.transform.localScale = Vector3.one;
            NGUITools.SetLayer(fish.fishBody, 0);
        }
        else if(fish.fishBody != null)
        {
            fish.fishBody.transform.parent = fishEndPoint;
            fish.fishBody.transform.localRotation = Quaternion.identity;
            fish.fishBody.transform.localPosition = Vector3.zero;
            fish.fishBody.transform.localScale = Vector3.one;
            NGUITools.SetLayer(fish.fishBody, 0);
        }
        
        fish.enabled = true;

        // Clearing both flags hands Update back to the battle-state branch.
        bWaitFish = false;
        bFly = false;
    }

    public void SetResult() {
        // ResetLure reverses this, setting layer 1 and showing the line again.
        vectorLine.layer = 8;    
        vectorLine.vectorObject.SetActive (false);
    }
}

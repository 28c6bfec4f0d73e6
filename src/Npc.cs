using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Npc : MonoBehaviour
{
    
    private string _name;
    private string _bio;

    private Booth[] _path;
    private Vector3[] _locInNode; //store the location coordinates of an NPC for every step of its path

    private Sprite _image;
    private bool _playerInit = false;

    private bool _isFlagged = false;
    public bool[] Infected;
    
    public float infectionChance = 0.25f;
    public bool isMoveing = false;

    public bool[] DTK; //Day to Kiss array
    protected int kissPeriod; //every NPC gets a random period between 1-4 to determine the days on which they are supposed to attempt to kiss
    /// <summary>
    /// Shared by every Npc as the current day. It indexes _path, _locInNode, Infected and DTK, so
    /// it must stay from 0 to PathLength - 1.
    /// </summary>
    public static int currTime;


    private static System.Random rand = new System.Random();
    private Animator _animator;



    // Start is called before the first frame update
    void Start()
    {   
        _animator = gameObject.GetComponent<Animator>();
        _animator.Play("Idle");
        gameObject.tag = "Npc";
    }



   
    public void InitNpc(string Name, string Bio, bool IsInfected, 
        int PathLength, Booth EnterPoint, Sprite bioImage)
    {
        _name = Name;
        _bio = Bio;
        _path = new Booth[PathLength];
        _locInNode = new Vector3[PathLength];
        
        _image = bioImage;

        kissPeriod = rand.Next(1, 5);
        // The float overload of Random.Range, so each NPC gets a chance from 0 to 0.5.
        infectionChance = Random.Range(0.0f, .5f);

        // Infected must exist before Contract below, which writes into it from currTime to the
        // end.
        Infected = new bool[PathLength];
        if (IsInfected)
        {
            Contract(true);
        }

        DTK = new bool[PathLength];
        GeneratePath(EnterPoint);
        GenerateKisstrualCycle();

        _playerInit = true;
    }

    
    public string Bio
    {
        get{
            return _bio;
        }
    }

    public Sprite Image
    {
        get
        {
            return _image;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    //updated every call to show you change position between steps
    public Transform CurrentPosi
    {
        get
        {
            return gameObject.transform;
        }
    }
    

    //this is strictly a status check (which is why its a get method)
    //true if infected on the current day,
    //false otherwise
    public bool CurrentlyInfected
    {
        get
        {
            return Infected[currTime];
        }
    }
    
    public bool Flag
    {
        get
        {
            return _isFlagged;
        }

        set
        {
            _isFlagged = value;
        }
    }
    
    
    //the path the npcs will follow per visit
    private void GeneratePath(Booth Start)
    {
        for (int i = 0; i < _path.Length; i++)
        {
            if (i == 0)
            {
                _path[i] = Start;
            }else{
                // Every booth reached on the path needs at least one adjacent booth, or this index
                // throws.
                int indexOfBooth = rand.Next(0,_path[i-1].adjacentBooths.Length);

                _path[i] = _path[i-1].adjacentBooths[indexOfBooth];
            }
            // The int overload of Random.Range gives whole offsets from -5 to 4, so NPCs on one
            // booth spread out but can share a spot.
            _locInNode[i] = _path[i].transform.position + new Vector3(Random.Range(-5, 5), 1.5f, Random.Range(-5,5));      
        }
    }


    //if time is after a multiple of kiss period set the corresponding kiss index to true
    //example: kiss Period = 2; DTK = [true, false, true, false...]
    private void GenerateKisstrualCycle()
    {
        for (int i = 0; i < DTK.Length; i++)
        {
            // Day 0 is always a kiss day. Example: kissPeriod 3 gives kisses on days 0, 3 and 6.
            if (i % kissPeriod == 0)
            {
                DTK[i] = true;
            }else{
                DTK[i] = false;
            }
        }
    }

    public void StepForward()
    {
        _path[currTime].npcs.Add(this);
        
        Move();
    }

    public void StepBack()
    {
        _path[currTime].npcs.Add(this); //add to npc interact node
        
        Move();

        //reset back to false if they would kiss on the last day before reset
        if (currTime % kissPeriod == 0 && DTK[currTime] == true)
            DTK[currTime] = false;
    }

    public void Idle()
    {
        _animator.Play("Idle");
    }

    public void Move()
    {
        StartCoroutine(phsyicalMovement(_locInNode[currTime], true));
    }



    private void Kiss(Npc target)
    {
        transform.rotation = Quaternion.identity;
        
       _animator.Play("Kiss");
       target.ReceiveKiss(this);

        // Infection can pass both ways, and each direction rolls the receiver's own
        // infectionChance.
        if (Infected[currTime] == true)
            target.Contract(false);

        // Both sides clear today's DTK, so the receiver will not start a second kiss that day.
        DTK[currTime] = false;
    }

    public void ReceiveKiss(Npc sender)
    {
        transform.rotation = Quaternion.identity;
        transform.position = sender.transform.position + new Vector3(1.25f, 0);
        
        sender.transform.Rotate(Vector3.up, 180);
        
        _animator.Play("Kiss");
        // Stop this NPC's own walk, which would otherwise move it back to its spot and play Idle.
        StopAllCoroutines();
        isMoveing = false;

        if (Infected[currTime] == true)
            sender.Contract(false);

        DTK[currTime] = false;
    }



    public void Contract(bool guaranteed)
    {
        if(Random.Range(0.0f, 1.0f) < infectionChance || guaranteed == true)
        {
            // Only today and later days are marked, so earlier days keep their history.
            for(int i = currTime; i < Infected.Length; i++)
            {
                Infected[i] = true;
            }
        }
    }



    //called in player logic & used to set to false/cause "recovery"
    public void ReceiveVaccine()
    {
        for(int i = currTime; i < Infected.Length; i++)
        {
            Infected[i] = false;
        }

        // Random.Range(0, 1) is never below 0, so later Contract(false) calls never infect.
        // Contract(true) still does.
        infectionChance = 0.0f;
    }



    // Update is called once per frame
    void Update()
    {
        if(_playerInit == false)
            return;
        
    }

    IEnumerator phsyicalMovement(Vector3 endPos, bool forward)
    {
        isMoveing = true;

        Vector3 initalPosi = new Vector3(gameObject.transform.position.x, 
                                        gameObject.transform.position.y,
                                        gameObject.transform.position.z);

        int frameCount = 200; //for every npc, the frame count for a movement is constant

        _animator.Play("Walk");

        //Walking left
        if(endPos.x <= initalPosi.x)
            if(gameObject.transform.rotation.y == 0)
                gameObject.transform.Rotate(Vector3.up, 180);
        
        //Walking right
        if(endPos.x > initalPosi.x) 
            if(gameObject.transform.rotation.y == 1) {
                // rotation.y is the quaternion component. It is 1 after a 180-degree turn about
                // up, so this turns the NPC back to face right.
                gameObject.transform.Rotate(Vector3.up, -180);
            }


        // Every move takes 200 frames whatever the distance, so longer moves look faster.
        for (int i = 0; i < frameCount; i++)
        {
            float fracComplete = (float) i / frameCount;
            gameObject.transform.position = Vector3.Lerp(initalPosi, endPos, fracComplete);
            yield return new WaitForEndOfFrame();
        }
        // The last frame in the loop stops at 199/200 of the way, so snap to the exact end.
        gameObject.transform.position = endPos;
        isMoveing = false;

        bool kissed = false; 
            //attempt to kiss!
            foreach(Npc X in _path[currTime].npcs)
            {
                // Only the first match is kissed, so there is at most one kiss per step.
                if (_path[currTime] == X._path[currTime] && X != this && DTK[currTime] == true)
                {
                    Kiss(X);
                    kissed = true;
                    break;
                }
            }

        if (kissed == false)
        {
            _animator.Play("Idle");
        }
    }

}

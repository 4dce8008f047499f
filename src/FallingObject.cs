/*
 * Moves a reusable falling shape. Each time it is enabled, it is placed at a random x above the
 * screen with a depth taken from its hierarchy order, given a random colour, sprite and spin
 * speed, and reset to zero rotation. Each frame while not paused, it moves down, rotates, and
 * deactivates itself once it drops below y -6. Falling speed and order are set from outside
 * through SetRangeOfSpeedFalling and OrderInHierarchy, while Pause and Resume switch movement off
 * and on.
 */
using UnityEngine;

public class FallingObject : MonoBehaviour {

    int orderInHierarchy;
    Transform fallingObjectsTrans;

    [SerializeField]    Sprite[] shapes;

    string[] hexColors = { "#F44336", "#E91E63", "#9C27B0", "#673AB7", "#3F51B5", "#009688", "#1B5E20", "#FF5722" };

    [SerializeField]
    float speedFalling = 4.5f;
    [SerializeField]
    float speedSpinning = 100f;

    bool pause;




	// Use this for initialization
	void Awake () {
	
	}
    void Start()
    {
        fallingObjectsTrans = GameObject.Find("FallingObjects").transform;
    }
    void OnEnable()
    {
        float randomXPos = Random.Range(-2.3f, 2.3f);
        float yPos = 6.5f;
        // The z value is orderInHierarchy times 2, so an order of 3 gives z 6; the order must be
        // set before the object is enabled to apply to that drop.
        transform.localPosition = new Vector3(randomXPos, yPos, orderInHierarchy * 2);

        SpriteRenderer spRender = GetComponent<SpriteRenderer>();

        Color col;
        ColorUtility.TryParseHtmlString(hexColors[Random.Range(0, hexColors.Length)], out col);

        //RGB
        spRender.color = col;

        for (int i = 0; i < shapes.Length; i++)
        {
            spRender.sprite = shapes[Random.Range(0, shapes.Length)];
        }

        transform.rotation = Quaternion.Euler(Vector3.zero);
        speedSpinning = Random.Range(-10f, 10f);

    }

    public int OrderInHierarchy
    {
        set
        {
            orderInHierarchy = value;
        }
    }
    public void SetRangeOfSpeedFalling(float minSpeed, float maxSpeed)
    {
        speedFalling = Random.Range(minSpeed, maxSpeed);

    }



    // Update is called once per frame
    void Update () {
        if (!pause)
        {
            gameObject.transform.Translate(Vector2.down * speedFalling * Time.deltaTime, Space.World);
            gameObject.transform.Rotate(Vector3.forward, speedSpinning * Time.deltaTime);

            //화면 밖으로 벗어난 놈 SetActive false시킴
            if (transform.position.y < -6f)
            {
                gameObject.SetActive(false);
            }
        }
	
	}
    public void Resume()
    {
        pause = false;
    }
    public void Pause()
    {
        pause = true;
    }
}

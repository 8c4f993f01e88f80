/*
 * Runs a minimap in which each enemy gets two arrows, one placed on the enemy and one pinned at
 * radarDistance from the radar, and the player gets a main arrow, all parented to this object.
 * CreateTarget must register the player and the enemies before Update does anything. Update then
 * repositions the arrows, moves and turns the radar with the player, sizes the camera viewport and
 * picks, per enemy, which arrow sits on the Radar layer. transformEnemies, target and borders stay
 * aligned by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class Radar : MonoBehaviour
{
    private static Radar _main = null;
    public static Radar main { get { return _main; } }

    [Header("Цели радара")]
    public List<Transform> transformEnemies;
    public Transform transformPlayer;
    public List<GameObject> target;
    public List<GameObject> borders;

    [Header("Оформление стрелок")]
    public GameObject arrowPrefab;
    private Texture2D arrowTexture;
    public float changeArrowAxis;
    public Color mainArrowColor;
    public bool usePlayerInfoColor;
    public bool isRandomColors;
    public Color[] enemyArrowColors;
    public Color destructedArrow;
    public Color BGColor;
    [Range(0f, 1f)] public float ArrowsTransparency;
    [Range(0f, 1f)] public float RadarTransparency;

    [Header("Размеры объектов радара")]
    public float radarDistance;
    public float backgroundScale;
    public float arrowsScale;

    private GameObject MainArrow;

    public Transform helpTransform;

    [Range(0f, 1f)] public float posX;
    [Range(0f, 1f)] public float posY;
    [Range(0f, 1f)] public float radarScale;

    public GameObject radarCam;
    public GameObject radarBG;

    private void Awake()
    {
        // The first Radar to wake becomes main; any later one destroys its whole GameObject.
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        // Nothing runs until a player transform exists and all three enemy lists hold at least one
        // entry.
        if (!transformPlayer || transformEnemies.Count == 0 || target.Count == 0 || borders.Count == 0)
            return;

        // The width is scaled by the screen aspect so the viewport is square in pixels: radarScale
        // 0.3 on 1920x1080 gives a width of 0.16875 and a height of 0.3.
        radarCam.GetComponent<Camera>().rect = new Rect(posX, posY, radarScale * Screen.height / Screen.width, radarScale);

        // Keeps the viewport on screen, so posX is at most 0.83125 in that example; because this
        // runs after the rect is assigned, a clamped value shows from the next frame.
        if (posX > 1 - radarScale * Screen.height / Screen.width)
            posX = 1 - radarScale * Screen.height / Screen.width;
        if (posY > 1 - radarScale)
            posY = 1 - radarScale;

        for (int i = 0; i < transformEnemies.Count; i++)
        {
            target[i].transform.position = transformEnemies[i].position;

            // Pitch 90 lays each arrow flat, with yaw equal to the enemy's heading plus
            // changeArrowAxis; the border arrow takes the same rotation.
            Quaternion rotateTo = Quaternion.Euler(90f, transformEnemies[i].eulerAngles.y + changeArrowAxis, 0f);
            target[i].transform.rotation = rotateTo;
            borders[i].transform.rotation = rotateTo;
        }

        MainArrow.transform.position = transformPlayer.transform.position;
        MainArrow.transform.rotation = Quaternion.Euler(90f, transformPlayer.transform.eulerAngles.y + changeArrowAxis, 0f);

        transform.position = transformPlayer.transform.position;
        transform.rotation = Quaternion.Euler(0f, transformPlayer.transform.eulerAngles.y, 0f);

        radarBG.transform.localScale = new Vector3(backgroundScale, backgroundScale, backgroundScale);

        for (int i = 0; i < target.Count; i++)
        {
            // Beyond radarDistance, the border arrow sits radarDistance from this object along
            // helpTransform's forward after it looks at the enemy, and the pair swap layers so
            // only one is on Radar. An enemy 80 away with radarDistance 50 shows its border arrow
            // 50 out.
            if (Vector3.Distance(target[i].transform.position, transform.position) > radarDistance)
            {
                helpTransform.LookAt(target[i].transform);
                borders[i].transform.position = transform.position + radarDistance * helpTransform.forward;

                borders[i].layer = LayerMask.NameToLayer("Radar");
                target[i].layer = LayerMask.NameToLayer("Invisible");
            }
            else
            {
                borders[i].layer = LayerMask.NameToLayer("Invisible");
                target[i].layer = LayerMask.NameToLayer("Radar");
            }
        }
    }

    /// <summary>
    /// The main player gets MainArrow and becomes transformPlayer; any other transform gets two
    /// arrows appended at the same index as t in transformEnemies.
    /// </summary>
    public void CreateTarget(InfoPlayer p, Transform t, bool IsMainPlayer = false)
    {
        if (IsMainPlayer == false)
        {
            GameObject arrow = Instantiate<GameObject>(arrowPrefab, t.position, Quaternion.identity);
            GameObject borderArrow = Instantiate<GameObject>(arrowPrefab, t.position, Quaternion.identity);

            arrow.transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            borderArrow.transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);

            // The InfoPlayer colour takes precedence, then a random pick, then the palette, each
            // using ArrowsTransparency as alpha.
            if (usePlayerInfoColor)
            {
                Color color = new Color(p.Color.r, p.Color.g, p.Color.b, ArrowsTransparency);

                arrow.GetComponent<Renderer>().material.color = color;
                borderArrow.GetComponent<Renderer>().material.color = color;
            }
            else if (isRandomColors)
            {
                // Each of the six hue families gets one randomised channel; integer Random.Range
                // excludes its maximum, so those channels reach at most 254/255.
                Color[] colors = new Color[6];
                colors[0] = new Color(1f, 0f, Random.Range(0, 255) / 255f, ArrowsTransparency);
                colors[1] = new Color(1f, Random.Range(0, 255) / 255f, 0f, ArrowsTransparency);
                colors[2] = new Color(0f, 1f, Random.Range(0, 255) / 255f, ArrowsTransparency);
                colors[3] = new Color(0f, Random.Range(128, 255) / 255f, 1f, ArrowsTransparency);
                colors[4] = new Color(Random.Range(0, 255) / 255f, 1f, 0f, ArrowsTransparency);
                colors[5] = new Color(Random.Range(128, 255) / 255f, 0f, 1f, ArrowsTransparency);

                int colorIndex = Random.Range(0, colors.Length);
                arrow.GetComponent<Renderer>().material.color = colors[colorIndex];
                borderArrow.GetComponent<Renderer>().material.color = colors[colorIndex];
            }
            else
            {
                // listID wraps over the palette, so listID 7 with three colours picks index 1; the
                // alpha is written into the stored array element itself.
                enemyArrowColors[p.listID % enemyArrowColors.Length].a = ArrowsTransparency;
                arrow.GetComponent<Renderer>().material.color = enemyArrowColors[p.listID % enemyArrowColors.Length];
                borderArrow.GetComponent<Renderer>().material.color = enemyArrowColors[p.listID % enemyArrowColors.Length];
            }

            arrow.transform.parent = gameObject.transform;
            borderArrow.transform.parent = gameObject.transform;

            transformEnemies.Add(t);
            target.Add(arrow);
            borders.Add(borderArrow);
        }
        else
        {
            MainArrow = Instantiate<GameObject>(arrowPrefab, transform.position, Quaternion.identity);
            MainArrow.transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            MainArrow.layer = LayerMask.NameToLayer("Radar");
            MainArrow.name = "MainArrow";

            mainArrowColor.a = ArrowsTransparency;
            MainArrow.GetComponent<Renderer>().material.color = mainArrowColor;

            MainArrow.transform.parent = gameObject.transform;
            // BGColor goes to the first SpriteRenderer found on this object or its children.
            GetComponentInChildren<SpriteRenderer>().material.color = BGColor;

            transformPlayer = t;
        }
    }

    /// <summary>
    /// Drops the arrows and list entries whose transform shares t's GameObject; if t is the player,
    /// it also clears transformPlayer and destroys MainArrow.
    /// </summary>
    public void DestroyTarget(Transform t)
    {
        for (int i = 0; i < transformEnemies.Count; i++)
        {
            if (transformEnemies[i].gameObject == t.gameObject)
            {
                Destroy(target[i]);
                Destroy(borders[i]);
                target.RemoveAt(i);
                borders.RemoveAt(i);
                transformEnemies.RemoveAt(i);
            }
        }

        if (transformPlayer && t.gameObject == transformPlayer.gameObject)
        {
            transformPlayer = null;
            Destroy(MainArrow);
        }
    }

    public void FollowTarget(Transform t) => transformPlayer = t;

    /// <summary>
    /// Recolours a registered enemy's two arrows with destructedArrow at ArrowsTransparency and
    /// ignores the player transform.
    /// </summary>
    public void DestractedTarget(Transform t)
    {
        if (t == transformPlayer)
            return;

        int index = transformEnemies.IndexOf(t);
        destructedArrow.a = ArrowsTransparency;
        target[index].GetComponent<Renderer>().material.color = destructedArrow;
        borders[index].GetComponent<Renderer>().material.color = destructedArrow;
    }
}

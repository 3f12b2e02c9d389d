/*
 * Runs one pooled floor tile. Show or ShowFromBottom places it on the grid and activates it. When
 * the ball leaves its collider, Hide starts: it tells TileManager to advance, sinks the tile and
 * then deactivates it through SetUp for reuse. ShowFromBottom also raises the tile into place and
 * may add a splash effect and a diamond. SetColors tints the tile's mesh by quadrant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TileController : MonoBehaviour {

    public ParticleSystem splashParticles;
    public int tileNumber;
    public BoxCollider myBoxCollider;
    public GameObject child;
    DiamondController diamondController;

    /// <summary>
    /// All tiles share these: the wait before sinking, the total wait once sinking starts, and the
    /// 6% diamond chance.
    /// </summary>
    static float FallDelay = 0.25f;
    static float hideDelay = 1f;
    /// <summary>
    /// The child's resting height is read once in Awake and is the target for rising and sinking.
    /// </summary>
    float childStartY;
    static float diamondsSpawnRatio = 0.06f;

    public int renderQueue;


    public int x;
    public int z;


    void Awake()
    {
        tileNumber = 0;
        myBoxCollider = this.GetComponent<BoxCollider>();
        diamondController = GetComponentInChildren<DiamondController>();
        childStartY = child.transform.position.y;
        splashParticles.Stop();
        diamondController.Hide();
    }

    public void SetLocalScale(float scale)
    {
        child.transform.localScale = new Vector3(scale, 5f, scale);
    }

    /// <summary>
    /// Stops pending coroutines, then moves the tile to the origin and deactivates it for reuse.
    /// </summary>
    public void SetUp()
    {
        this.transform.position = Vector3.zero;
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancelling coroutines first stops a Hide left over from the tile's previous use from
    /// deactivating it again.
    /// </summary>
    public void Show(int x, int z, int tileNumber)
    {
        StopAllCoroutines();
        this.x = x;
        this.z = z;
        this.gameObject.SetActive(true);
        this.tileNumber = tileNumber;
    }


    /// <summary>
    /// The child starts 4 units below rest and rises over 2 seconds with an overshooting ease. On
    /// devices not flagged low-end, 60% of tiles splash after 0.5 to 1.5 seconds. Independently, 6%
    /// show a diamond.
    /// </summary>
    public void ShowFromBottom(int x, int z, int tileNumber)
    {
        StopAllCoroutines();
        this.x = x;
        this.z = z;

        child.transform.position = new Vector3(child.transform.position.x, childStartY - 4f, child.transform.position.z);

        this.gameObject.SetActive(true);

        this.child.transform.DOLocalMoveY(childStartY, 2f).SetEase(Ease.OutBack);

        if (!SoomlaStart.LowEndDevice)
        {
            if (Random.Range(0f, 1f) < 0.6f)
            {
                this.Invoke("PlaySplash", Random.Range(0.5f, 1.5f));
            }
        }

        if (UnityEngine.Random.Range(0.0f, 1f) < diamondsSpawnRatio)
        {
            diamondController.Show();
        }
        
        this.tileNumber = tileNumber;
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.GetComponent<SphereController>() != null)
        {
            StartCoroutine(Hide());
        }
    }

    /// <summary>
    /// TileManager is told to advance as soon as the ball leaves. After 0.25 seconds the child
    /// sinks 4 units over 1 second, and the two half waits add up to that same second, so the tile
    /// is recycled as the sink ends.
    /// </summary>
    public IEnumerator Hide()
    {
        TileManager.Instance.NextNewAlg();

        yield return new WaitForSeconds(FallDelay);



        this.child.transform.DOMoveY(childStartY - 4f, 1f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(hideDelay / 2f);


        yield return new WaitForSeconds(hideDelay / 2f);


        // Finaly we recycle
        this.SetUp();
    }

    /// <summary>
    /// Called by name through Invoke. The splash is shown for one second, then stopped and hidden.
    /// </summary>
    private void PlaySplash()
    {
        splashParticles.gameObject.SetActive(true);
        splashParticles.Play();

        Invoke("StopSplash", 1f);
    }

    private void StopSplash()
    {
        splashParticles.Stop();
        splashParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each vertex takes a color from the signs of its local x and z: negative x is left and
    /// positive z is upper. Vertices exactly on an axis count as right or lower.
    /// </summary>
    public void SetColors(Color upperLeftColor, Color upperRightColor, Color lowerLeftColor, Color lowerRightColor)
    {
        Mesh mesh = child.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;

        Color[] colors = new Color[vertices.Length];

        for (int i = 0; i < vertices.Length; i++)
        {
            if (vertices[i].x < 0)
            {
                if (vertices[i].z > 0)
                {
                    colors[i] = upperLeftColor;
                }
                else
                {
                    colors[i] = lowerLeftColor;
                }
            }
            else
            {
                if (vertices[i].z > 0)
                {
                    colors[i] = upperRightColor;
                }
                else
                {
                    colors[i] = lowerRightColor;
                }
            }

        }


        mesh.colors = colors;
    }

}

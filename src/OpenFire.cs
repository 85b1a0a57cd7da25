/*
 * Runs a shooting test scene. Awake precomputes 180 grid positions in 9 columns and builds a pool
 * of bullet copies. Start fills the upper half of the grid with cube copies. While the mouse is
 * held, the gunsight turns toward the point hit on an object named Physics in the border layer. On
 * release, the pooled bullets fire one after another along the gunsight. Pressing X spawns
 * CubeCount primitive cubes on the same grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;
using Facebook.Unity;
public class OpenFire : MonoBehaviour
{

    public Camera GameCamera;
    public Transform CubeParent;
    public Transform Bullet;
    public Transform Gunsight;
    public Transform CubeModel;
    public int CubeCount = 100;
    public int BulletCount = 100;
    public int Row_Count = 9;
    public float Cube_Scale = 0.5f;

    private Vector3 Start_Pos = new Vector3(-2.4f, 0, -4.2f);
    private List<Vector3> lis_AllPos = new List<Vector3>();
    private List<Bullet> lis_Bullet = new List<Bullet>();
    private LayerMask mask;

    private void Awake()
    {
        // Bit mask for the border layer, so RaycastAll reports only colliders on that layer.
        mask = 1 << LayerMask.NameToLayer("border");
        for (var r = 0; r < 180;r++)
        {
            // The step is 1.2 × Cube_Scale and the column count is fixed at 9. Example: with scale
            // 0.5 the step is 0.6, so r = 10 sits at column 1, row 1, offset (0.6, 0, 0.6).
            float x = (Cube_Scale + Cube_Scale * 0.2f) * (r % 9);
            float y = (Cube_Scale + Cube_Scale * 0.2f) * (r / 9);
            lis_AllPos.Add(Start_Pos + new Vector3(x, 0, y));
        }
        for (var r = 0; r < BulletCount; r++)
        {
          GameObject b=  Instantiate(Bullet.gameObject, Bullet.parent);
            Bullet bullet=  b.AddComponent<Bullet>();
            lis_Bullet.Add(bullet);
        }
    }
    void Start()
    {
        // Indices 90 to 179 are rows 10 to 19, the upper half of the precomputed grid.
        for (var r = 90; r < 180; r++)
        {
            GameObject bars = Instantiate(CubeModel.gameObject, CubeParent);
            bars.gameObject.SetActive(true);
            bars.transform.localScale = Vector3.one * Cube_Scale;
            bars.transform.localPosition = lis_AllPos[r];
            bars.GetComponent<BoxCollider>().material = Resources.Load<PhysicMaterial>("Physics/Default 1");
            bars.AddComponent<CubeControl>();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = GameCamera.ScreenPointToRay(Input.mousePosition);
          RaycastHit[]  hits=  Physics.RaycastAll(ray,100,mask);
            if (hits.Length>0)
            {
                for (var r = 0; r < hits.Length; r++)
                {
                    if (hits[r].transform.name=="Physics")
                    {
                        Gunsight.LookAt(hits[r].point);
                        Debug.DrawLine(ray.origin, hits[r].point,Color.red);
                    }
                }
            }

        }
        if (Input.GetMouseButtonUp(0))
        {
       // Each release starts its own coroutine over the same pooled bullets.
       StartCoroutine(LaunchBullets(0.1f));
        }

        if (Input.GetKeyDown("z"))
        {
        }
        if (Input.GetKeyDown("x"))
        {
            for (int index = 0; index < CubeCount; index++)
            {
                GameObject bars = GameObject.CreatePrimitive(PrimitiveType.Cube);
                bars.transform.parent = CubeParent;
                bars.transform.localScale = Vector3.one * Cube_Scale;
                bars.GetComponent<BoxCollider>().material = Resources.Load<PhysicMaterial>("Physics/Default 1");
                Debug.Log((index % 9) + "....." + (index / 9));
                float x = (Cube_Scale + Cube_Scale * 0.2f) * (index % 9);
                float y = (Cube_Scale + Cube_Scale * 0.2f) * (index / 9);
                // Sets world position, whereas the cubes built in Start use local position under
                // CubeParent.
                bars.transform.position = Start_Pos + new Vector3(x,0,y);
                bars.name = "cube_" + index;
            }
        }
    }

    IEnumerator LaunchBullets(float waitTime)
    {
        for (var r = 0; r < lis_Bullet.Count; r++)
        {
            // Every bullet restarts from the template bullet's position.
            lis_Bullet[r].transform.position = Bullet.transform.position;
            lis_Bullet[r].gameObject.SetActive(true);
            // A reused ball's old velocity is cleared first, so each volley flies the new aim.
            lis_Bullet[r].sRigidbody.velocity = Vector3.zero;
            lis_Bullet[r].GetComponent<Rigidbody>().AddForce(Gunsight.forward * 100);
            // Bullets leave 0.05 s apart, so the 100 pooled bullets take about 5 s to fire.
            yield return new WaitForSeconds(0.05f);
        }
    }
}

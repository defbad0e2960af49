/*
 * Keeps a shadow object, made from prefab under the ball's parent, 0.04 units from the ball away
 * from the table object's centre, at the ball's depth. ToggleShadow turns both the shadow and this
 * per-frame update on or off.
 */
using UnityEngine;

public class FakeShadowController : MonoBehaviour
{
    public GameObject prefab;
    private GameObject shadow;
    private GameObject table;
    private Ball ball;

    void Awake()
    {
        shadow = Instantiate(prefab);
        shadow.transform.SetParent(transform.parent);
        table = GameObject.Find("Table");
        ball = GetComponent<Ball>();
        ball.shadow = this;
    }

    public void ToggleShadow(bool tgl)
    {
        this.enabled = tgl;
        shadow.SetActive(tgl);
    }

    private void Update()
    {
        var offset = transform.position - table.transform.position;
        offset = offset.normalized * 0.04f;
        var shadowpos = transform.position + offset;
        shadowpos.z = transform.position.z;
        shadow.transform.position = shadowpos;
    }
}

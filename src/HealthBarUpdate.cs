/*
 * Scales and tints a tk2d health bar: UpdateHealthBar sets local x scale to the health ratio, so
 * 0.5 gives half width, and the colour methods set gray, green or red.
 */
using UnityEngine;

public class HealthBarUpdate : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateHealthBar(float fHealthRatio)
    {
        transform.localScale = new Vector3(fHealthRatio, 1.0f, 1.0f);
    }
    public void GrayHealthBar()
    {
        GetComponent<tk2dSprite>().color = Color.gray;
    }
    public void PlayerHealthBar()
    {
        GetComponent<tk2dSprite>().color = Color.green;
    }
    public void EnemyHealthBar()
    {
        GetComponent<tk2dSprite>().color = Color.red;
    }
}

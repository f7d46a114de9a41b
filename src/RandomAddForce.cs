/*
 * Pushes the body in a random direction whenever any trigger collider enters it.
 */
using UnityEngine;

public class RandomAddForce : MonoBehaviour
{
    [SerializeField]private Rigidbody2D _rigibody2d;
    [SerializeField]private   float minForce;
    [SerializeField]private   float maxForce;

    void OnEnable()
    {
    }

    void startAddForce()
    {
        Vector2 _vec = new Vector2();
        _vec.x = Random.Range( -minForce , minForce);
        float totalForce = Random.Range(minForce,maxForce);
        // y is chosen so the vector's length equals totalForce: with an x of 3 and a totalForce of
        // 5, y is 4.
        _vec.y = Mathf.Sqrt(totalForce * totalForce - _vec.x * _vec.x) ;
        if (Random.Range(0,2) == 0)
        {
            _vec.y =  - _vec.y;
        }
        _rigibody2d.AddForce(_vec);
    }

    void OnTriggerEnter2D(Collider2D _other){
        startAddForce();
    }
}

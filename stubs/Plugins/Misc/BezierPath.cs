// Stand-in for the BezierPath component (origin unknown): the game only names the type (a serialized field, Unit.Move(BezierPath)).
using UnityEngine;

public class BezierPath : MonoBehaviour
{
}

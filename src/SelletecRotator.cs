using UnityEngine;

public class SelletecRotator : MonoBehaviour
{
}

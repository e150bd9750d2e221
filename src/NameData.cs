/*
 * Component whose only content is one public string field, NAME.
 */
using UnityEngine;

public class NameData : MonoBehaviour
{
    public string NAME;
}

/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using Obderex;


using UnityEngine;

public class TestExternalConfig : MonoBehaviour
{
}

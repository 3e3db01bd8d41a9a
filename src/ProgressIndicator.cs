/*
 * Empty component with no members or behaviour.
 */
using UnityEngine;
using TriangleNet;
using RootMotion.FinalIK;
using SmartLocalization;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressIndicator : MonoBehaviour
{

}

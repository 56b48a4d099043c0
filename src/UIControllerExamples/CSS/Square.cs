/*
 * Empty UIController subclass that adds no behaviour of its own.
 */
using UnityEngine;
using QFramework.UI;

namespace UIControllerExamples.CSS
{
    public class Square : UIController
    {
    }
}

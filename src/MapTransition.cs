using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Map
{
    /// <summary>
    /// The map's territory painting: which links are drawn in which faction's colour. Each Paint
    /// replaces the strokes of the links it names.
    /// </summary>
    public class MapTransition : MonoBehaviour
    {
        public readonly List<TransitionPaint> Painted = new List<TransitionPaint>();

        public void Paint(List<TransitionPaint> commands)
        {
            foreach (var command in commands)
            {
                Painted.RemoveAll(x => x.Start == command.Start && x.End == command.End);
                Painted.Add(command);
            }
        }
    }
}

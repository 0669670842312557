/*
 * Unity component exposing a serialized list of integer question index values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class IndexStorageContainer : MonoBehaviour
    {
        public List<int> QuestionIndexVals = new List<int>();
    }
}

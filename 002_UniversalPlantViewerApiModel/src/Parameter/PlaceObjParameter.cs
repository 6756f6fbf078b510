/*
 * Parameters for placing the mesh found at ObjLocalPath once for each Instance in the list. Each
 * Instance gives a position, a rotation and a scale as Vector3 values. A flag can suppress the
 * loading screen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlaceObjParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public List<Instance> Instances;
        [DataMember]
        public string ObjLocalPath;
        [DataMember]
        public bool SuppressLoadingScreen;
    }
    [Serializable]
    [DataContract]
    public class Instance
    {
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 Rotation;
        [DataMember]
        public Vector3 Scale;
    }
}

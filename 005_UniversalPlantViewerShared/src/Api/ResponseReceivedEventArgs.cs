/*
 * Event data carrying the deserialized result of one received response.
 */
using System;
using UniversalPlantViewerApi.Model;

namespace UniversalPlantViewerShared.Api
{
    public class ResponseReceivedEventArgs : EventArgs
    {
        public ResultObject Result { get; set; }
    }
}

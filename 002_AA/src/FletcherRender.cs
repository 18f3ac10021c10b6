using UnityEngine;
using Newtonsoft.Json;

public class FletcherRender : BuildingRender {

}

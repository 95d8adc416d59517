using UnityEngine;

static class FittingRoomScene
{
    public static void Build()
    {
    }
}

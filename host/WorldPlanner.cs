using UnityEngine;

static class WorldPlannerScene
{
    public static void Build()
    {
    }
}

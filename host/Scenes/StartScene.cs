// The first scene: the store object with the market's product ids, and the start component.
using UnityEngine;
using static Kit;

public static class StartScene
{
    public static readonly string[] Consumables = { "nuts_1", "nuts_2", "nuts_3", "keys_1", "keys_2" };
    public static readonly string[] NonConsumables = { "full_game" };

    public static void Build()
    {
        var purchaser = Obj("Purchaser").AddComponent<Purchaser>();
        purchaser.ConsumableProductsID.AddRange(Consumables);
        purchaser.NonConsumableProductsID.AddRange(NonConsumables);
        Obj("Start").AddComponent<GameStart>();
    }
}

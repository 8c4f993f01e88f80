/*
 * A shared singleton that holds the car currently on display (carCurrent, replaced by ChangeItem)
 * and the arena sprites whose count bounds ChangeItem's arena cycling. Its static name lists map
 * indexes to content: a car id picks the prefab Prefabs/Vehicles/<name>.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContentManager : MonoBehaviour
{
    public static ContentManager instance;
    public Transform carNew;
    public Transform carCurrent;

    public Sprite[] arenas;

    public void Awake()
    {
        // Only the first instance registers itself; a later duplicate destroys this component but
        // keeps its GameObject.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Builds a new list on every access. Its 48 entries set the range of car ids, and each string
    /// must match a prefab name under Resources for CreateCar to load it. Saved car ids index this
    /// list, so reordering it changes which car a saved id means.
    /// </summary>
    public static List<string> NamesCar
    {
        get
        {
            return new List<string>
            {
                "Malice",
                "VAZ-2103V3",
                "Caprise",
                "Passied",
                "Ram",
                "Challenger",
                "Taxi",
                "Police",
                "Lovlo",
                "Impala",
                "MiniBus",
                "MiniBus2",
                "Tractor",
                "Truck",
                "Bus",
                "SportCar 911",
                "GAZ13",
                "SportCar California",
                "SportCar R8",
                "Big Truck",
                "SportCar R8 Sport",
                "Military Car",
                "SportCar Atlanta",
                "SportCar Lambo",
                "SportCar Camaro",
                "Monster Truck 1",
                "Missan GTR",
                "MacLaren F",
                "VAZ-2180 LADA Vesta",
                "Ford F150",
                "Bugatti Veyron Vitesse",
                "Skoda Octavia 1997",
                "Nissan Skyline GTR Nismo 400R",
                "ZIL-130 17",
                "Aston Martin DB2",
                "Ford Focus RS",
                "Subaru Impreza WRX STI GDB",
                "Mitsubishi Lancer Evo",
                "MINI Cooper S F56",
                "SportCar DC-500R",
                "Mazda Furai 2017",
                "Monster Truck DC-500M",
                "UAZ-469 BOBIK",
                "Audu A3 Sportback",
                "Dodge Chelenger 1969H",
                "LaFerarri F150",
                "Benz-G55AMG",
                "Kamaz 43101"
            };
        }
    }

    /// <summary>
    /// Also rebuilt on every access; it holds six arena names in index order.
    /// </summary>
    public static List<string> NamesArena
    {
        get
        {
            return new List<string>
            {
                "Arena01",
                "Derby Arena #2",
                "Derby Arena #3",
                "Derby Arena #4",
                "Derby Arena #5",
                "Parking Derby Arena"
            };
        }
    }
}

/*
 * Plays a clip when a passenger enters the station on this GameObject, and a clip chosen by the
 * remaining count when one leaves.
 */
using Railways.PassengerSystem;
using UnityEngine;

namespace Railways.Sound
{
    public class StationSound : MonoBehaviour
    {
        Station station;

        [SerializeField]
        AudioClip passengerEnter;

        [SerializeField]
        AudioClip[] passengerLeave;

        private void Start()
        {
            station = GetComponent<Station>();

            station.OnPassengerEnter += WhenPassengerEnter;
            station.OnPassengerLeave += WhenPassengerLeave;
        }

        void WhenPassengerEnter()
        {
            SoundManager.PlaySound(passengerEnter, 1f);
        }

        void WhenPassengerLeave()
        {
            if (passengerLeave.Length == 0) return;
            // Fewer remaining passengers pick a later clip. With 4 clips and 1 passenger left,
            // 4-1-1 = 2. The clamp sends larger counts to index 0, and an empty station gets the
            // last clip.
            int value = passengerLeave.Length - 1 - station.PassengersCount;
            value = Mathf.Clamp(value, 0, (passengerLeave.Length - 1));
            SoundManager.PlaySound(passengerLeave[value], 1f);
        }
    }
}

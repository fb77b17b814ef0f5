/*
 * Produces random strings, doubles and ints from one shared System.Random, seeded with the tick
 * count when the type loads. Every method locks that instance, because Random is not safe for
 * concurrent use.
 */
namespace Dranefen.General
{
    /// <summary>Provides simple wrapper for value generating.</summary>
    static public class ValueGenerator
    {
        static System.Random random = new System.Random(System.Environment.TickCount);

        static string characters = d.bn(567529904);

        public static string GenerateRandomString(int length)
        {
            var builder = new System.Text.StringBuilder(length);

            // A length of zero returns an empty string. A negative length makes the StringBuilder
            // constructor throw before the lock is taken.
            lock (random)
            {
                for (int index = 0; index < length; index++)
                {
                    char newChar = characters[random.Next(characters.Length)];
                    builder.Append(newChar);
                }
            }

            return builder.ToString();
        }

        public static double GenerateRandomDouble()
        {
            double randomDouble;

            lock (random)
            {
                randomDouble = random.NextDouble();
            }

            return randomDouble;
        }

        public static int GenerateRandomInt()
        {
            int randomInt;

            lock (random)
            {
                randomInt = random.Next();
            }

            return randomInt;
        }

        public static int GenerateRandomInt(int minValue, int maxValue)
        {
            int randomInt;

            lock (random)
            {
                // The upper bound is exclusive, so (1, 7) yields 1 to 6. A minValue greater than
                // maxValue throws.
                randomInt = random.Next(minValue, maxValue);
            }

            return randomInt;
        }
    }
}

/*
 * Bundle of five resource amounts (money, arms, car, cig, tech) with value equality, lookup by
 * resource name, component-wise comparison, and arithmetic that returns a new Ware. Constructor
 * arguments follow the order money, arms, car, cig, tech, and the copy constructor and the
 * operators depend on it.
 */
using System;

 using Newtonsoft.Json;


namespace drataVio.models.types {
public sealed class Ware {
        public int money;
        public int arms;
        public int car;
        public int cig;
        public int tech;

        /// <summary>
        /// Marks this constructor for Newtonsoft.Json to use when deserializing.
        /// </summary>
        [JsonConstructor]
        public Ware(int _money, int _arms, int _car, int _cig, int _tech) {
            money = _money;
            cig = _cig;
            tech = _tech;
            car = _car;
            arms = _arms;
        }

        public Ware(Ware w) : this(w.money, w.arms, w.car, w.cig, w.tech) {
        }

        /// <summary>
        /// Equal when all five amounts match; null or a non-Ware gives false.
        /// </summary>
        public override bool Equals(object o) {
                Ware other = o as Ware;
                return other != null &&
                        other.money == money &&
                        other.cig == cig &&
                        other.tech == tech &&
                        other.car == car &&
                        other.arms == arms;
        }

        public override int GetHashCode() {
                return 0;
        }

        /// <summary>
        /// Accepts only the five lowercase field names; any other string throws ArgumentException.
        /// </summary>
        public int this[string res] {
            get {
                switch (res) {
                case "money":
                    return money;
                case "arms":
                    return arms;
                case "car":
                    return car;
                case "cig":
                    return cig;
                case "tech":
                    return tech;
                default:
                    throw new ArgumentException("resource type " + res + " invalid");
                }
            }
        }

        /// <summary>
        /// True only if every amount is at most the other's. This is a partial order: (money 1,
        /// arms 0) against (money 0, arms 1), the rest equal, makes both &lt;= and &gt;= false.
        /// </summary>
        public static bool operator <=(Ware w1, Ware w2) {
                return w1.money <= w2.money &&
                        w1.cig <= w2.cig &&
                        w1.tech <= w2.tech &&
                        w1.car <= w2.car &&
                        w1.arms <= w2.arms;
        }

        public static bool operator >=(Ware w1, Ware w2) {
                return w1.money >= w2.money &&
                        w1.cig >= w2.cig &&
                        w1.tech >= w2.tech &&
                        w1.car >= w2.car &&
                        w1.arms >= w2.arms;
        }

        public static Ware operator *(Ware w1, int scalar) {
                return new Ware(w1.money * scalar, w1.arms * scalar, w1.car * scalar, w1.cig * scalar, w1.tech * scalar);
        }

        /// <summary>
        /// Each amount is subtracted separately, so results can go below zero.
        /// </summary>
        public static Ware operator -(Ware w1, Ware w2) {
                return new Ware(w1.money - w2.money, w1.arms - w2.arms, w1.car - w2.car, w1.cig - w2.cig, w1.tech - w2.tech);
        }
}
}

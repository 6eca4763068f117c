/*
 * Holds the program's shared state as static fields: loaded tables, period bounds, per-variable
 * input series and generated outputs, reached through the class rather than passed between
 * methods.
 */
using System;
using System.Data;

namespace KNN_WG
{
    class variables
    {
        public static DateTime[] dates;
        public static DataTable dt1 = new DataTable();
        public static DataTable stationdt = new DataTable();
        /// <summary>
        /// Period bounds start at -1 until assigned.
        /// </summary>
        public static int stHist = -1;
        public static int enHist = -1;
        public static int stFut = -1;
        public static int enFut = -1;
        public static int stComp = -1;
        public static int enComp = -1;
        public static int stCalibInBase = -1;
        public static int enCalibInBase = -1;
        public static int stCalibInFut = -1;
        public static int enCalibInFut = -1;

        /// <summary>
        /// These follow the order that knnGen's input comment lists: T min, T max, Rain, Rs, Rh,
        /// WS, ETo.
        /// </summary>
        public static double[][] Tmin;
        public static double[][] Tmax;
        public static double[][] Rain;
        public static double[][] Srad;
        public static double[][] Humid;
        public static double[][] Wspd;
        public static double[][] ETo;

        public static double[,] knnCompVar;

        /// <summary>
        /// Generated outputs stay null until assigned.
        /// </summary>
        public static double[,] TminOut = null;
        public static double[,] TmaxOut = null;
        public static double[,] RainOut = null;
        public static double[,] SradOut = null;
        public static double[,] HumidOut = null;
        public static double[,] WspdOut = null;
        public static double[,] EToOut = null;

        public static double[][] urVariable;

        public static DataTable dt2 = new DataTable();
        public static int stComparesion = -1;
        public static int enComparesion = -1;
        public static DateTime[] datesComparesion;
    }
}

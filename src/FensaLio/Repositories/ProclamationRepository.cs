/*
 * Reads proclamations through the connection held by DatabaseManager: by a list of bdnr keys
 * turned into a parameterised IN query, by all keys within a range, by one key, or as a row count.
 * BdnrRow receives the single bdnr column of the range query.
 */
using FensaLio.Entities;
using FensaLio.Services;
using lorbetro.lib;
using SQLite;
using System.Text;

namespace FensaLio.Repositories
{
    public class BdnrRow
    {
        public string bdnr { get; set; }
    }


    public class ProclamationRepository
    {
        private TLangDef lang;
        private DatabaseManager db;

        public ProclamationRepository(DatabaseManager dbconn)
        {
            db = dbconn;
            lang = db.LangDef;
        }


        public async Task<IEnumerable<Proclamation>> FetchProclamationsAsync(BDNRList liste)
        {
            var enumerator = liste.GetEnumerator();
            // An empty list returns null rather than an empty sequence, which also avoids building
            // "IN ()".
            if (enumerator.Count() > 0)
            {
                StringBuilder sql = new StringBuilder("SELECT * FROM proclamations WHERE bdnr IN (");
                var args = new List<object>();
                foreach (var item in enumerator)
                {
                    sql.Append("?,");
                    args.Add(item);
                }
                // Drops the trailing comma. Three keys give "IN (?,?,?)", with the keys bound in
                // the same order.
                sql.Remove(sql.Length - 1, 1);
                sql.Append(")");

                return await db.Connection.QueryAsync<Proclamation>(sql.ToString(), args.ToArray());
            }
            return null;
        }

        public async Task<BDNRList> FetchProclamationListInRange(string frombdnr, string tobdnr)
        {
            // Both bounds are inclusive, and keys come back in ascending bdnr order.
            var rows = await db.Connection
                .QueryAsync<BdnrRow>("SELECT bdnr FROM proclamations WHERE bdnr >= ? AND bdnr <= ? ORDER BY bdnr",
                frombdnr, tobdnr);
            BDNRList result = new BDNRList("");
            foreach (var ele in rows)
            {
                result.Add( ele.bdnr );
            }
            return result;
        }

        public async Task<Proclamation> FetchProclamationAsync(string bdnr)
        {
            return await db.Connection.Table<Proclamation>().Where(i => i.bdNR == bdnr).FirstOrDefaultAsync();
        }

        public async Task<int> CountAsync()
        {
            return await db.Connection.Table<Proclamation>().CountAsync();
        }
    }
}

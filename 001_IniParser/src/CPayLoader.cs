/*
 * Keeps a queue of pending store purchases, keyed by payload string, and writes it to one file.
 * Three collections share the same key set: m_Payloads holds the order of arrival, m_ProductIds
 * the product and m_Datas the transaction id and receipt. CreatePayload, Add and Remove keep the
 * three in step. The constructor loads the file at once, and changes reach the file only when Save
 * is called.
 */
using System.Collections.Generic;
using System.Text;
using Util;

/// <summary>
/// Purchases not yet confirmed by the server, kept in a small file: one line per payload with its
/// product id and, once the store has answered, its transaction id and receipt (tab-separated).
/// </summary>
public class CPayLoader
{
    private CConfigFile m_File;
    private List<string> m_Payloads = new List<string>();
    private Dictionary<string, string> m_ProductIds = new Dictionary<string, string>();
    private Dictionary<string, SPayloadData> m_Datas = new Dictionary<string, SPayloadData>();

    public CPayLoader(string FileName)
    {
        m_File = new CConfigFile(FileName);
        Load();
    }

    public void Load()
    {
        m_Payloads.Clear();
        m_ProductIds.Clear();
        m_Datas.Clear();

        string Text = m_File.ReadStringFromFile();
        if (Text == null)
            return;

        string[] Lines = Text.Split('\n');
        for (int i = 0; i < Lines.Length; ++i)
        {
            string[] Cols = Lines[i].Split('\t');
            // Lines with fewer than four columns, such as an empty line, are skipped, and a
            // repeated payload keeps its first line.
            if (Cols.Length < 4 || m_ProductIds.ContainsKey(Cols[0]))
                continue;

            CreatePayload(Cols[0], Cols[1]);
            Add(Cols[0], Cols[2], Cols[3]);
        }
    }

    public void Save()
    {
        if (m_Payloads.Count == 0)
        {
            // With no pending payloads there is no file, and Load treats a missing text as an
            // empty queue.
            m_File.DeleteFile();
            return;
        }

        StringBuilder SB = new StringBuilder();
        for (int i = 0; i < m_Payloads.Count; ++i)
        {
            string Payload = m_Payloads[i];
            if (i > 0)
                SB.Append('\n');
            SB.Append(Payload).Append('\t').Append(m_ProductIds[Payload]).Append('\t')
              .Append(m_Datas[Payload].txId).Append('\t').Append(m_Datas[Payload].receipt);
        }
        m_File.WriteStringToFile(SB.ToString());
    }

    //결제 시작: 스토어 응답 전
    public void CreatePayload(string Payload, string ProductId)
    {
        if (!m_ProductIds.ContainsKey(Payload))
            m_Payloads.Add(Payload);

        m_ProductIds[Payload] = ProductId;
        // Calling this again for a known payload keeps its place in the queue but replaces the
        // product id and clears any stored transaction id and receipt.
        m_Datas[Payload] = new SPayloadData();
    }

    //스토어 결제 성공: 서버에 다시 보낼 수 있도록 영수증을 남긴다.
    public void Add(string Payload, string TxId, string Receipt)
    {
        if (!m_ProductIds.ContainsKey(Payload))
            CreatePayload(Payload, string.Empty);

        SPayloadData Data = m_Datas[Payload];
        Data.txId = TxId;
        Data.receipt = Receipt;
        // Data is a copy of the stored value, so it must be written back for the change to stick.
        m_Datas[Payload] = Data;
    }

    public void Remove(string Payload)
    {
        m_Payloads.Remove(Payload);
        m_ProductIds.Remove(Payload);
        m_Datas.Remove(Payload);
    }

    public bool IsPayload()
    {
        return m_Payloads.Count > 0;
    }

    public bool IsProductId(string ProductId)
    {
        return m_ProductIds.ContainsValue(ProductId);
    }

    public string GetPayload()
    {
        return m_Payloads.Count > 0 ? m_Payloads[0] : null;
    }

    public SPayloadData? GetData(string Payload)
    {
        SPayloadData Data;
        // The null check comes first because Dictionary.TryGetValue throws on a null key.
        if (Payload != null && m_Datas.TryGetValue(Payload, out Data))
            return Data;

        return null;
    }
}

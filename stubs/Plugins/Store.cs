// Stand-in for the phone's in-app store (billing): it records each purchase the game asks for and
// answers "not paid", so nothing is bought. Only a test's own call (AnswerPaidForTests) makes it
// answer "paid".
using System;
using System.Collections.Generic;

public static class InAppStore
{
    public static readonly List<string> Requests = new List<string>();
    private static bool _answerPaid;

    public static void AnswerPaidForTests(bool paid)
    {
        _answerPaid = paid;
    }

    /// <summary>Asks to buy the product; the answer comes to onResult (true: paid).</summary>
    public static void Purchase(string productId, Action<bool> onResult)
    {
        Requests.Add(productId);
        onResult(_answerPaid);
    }
}

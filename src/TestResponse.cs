/*
 * A plain data holder with a string, one user and a user list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestResponse
{
    public string AbCd { get; set;}

    public User user { get; set; }

    public List<User> Users { get; set; }
}

print("hello from streaming assets")
